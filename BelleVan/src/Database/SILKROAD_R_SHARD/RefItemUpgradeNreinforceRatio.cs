namespace Database.SILKROAD_R_SHARD
{
    /// <summary>
    /// 아이템 업그레이드/리인포스 확률
    /// </summary>
    public class RefItemUpgradeNreinforceRatio
    {
        /// <summary>
        /// 비율 타입
        /// </summary>
        public byte RatioType { get; set; }
        /// <summary>
        /// 비율 보조 타입
        /// </summary>
        public byte RatioSubType { get; set; }
        /// <summary>
        /// 비율
        /// </summary>
        public int Ratio { get; set; }
        /// <summary>
        /// 비율 타입 설명
        /// </summary>
        public string RatioTypeDesc { get; set; } = null!;
        /// <summary>
        /// 비율 보조 타입 설명
        /// </summary>
        public string RatioSubTypeDesc { get; set; } = null!;
    }
}
