namespace Database.SILKROAD_R_SHARD
{
    /// <summary>
    /// 가챠
    /// </summary>
    public class RefGachaCode
    {
        /// <summary>
        /// 가챠 세트 ID
        /// </summary>
        public int GachaSetId { get; set; }
        /// <summary>
        /// 가챠 코드 이름
        /// </summary>
        public string CodeName128 { get; set; } = null!;
    }
}
