namespace Database.SILKROAD_R_SHARD
{
    /// <summary>
    /// 축제 보상
    /// </summary>
    public class RefEventFestivalReward
    {
        /// <summary>
        /// 서비스 여부. (3: 베트남, 6: 유럽 오픈SI3, 4: 중국 퍼블파트너사 OpenSI3, 8: 북미 OpenSI3, 9: 유럽 OpenSI4, 10: 중국 퍼블파트너사 OpenSI4)
        /// </summary>
        public byte Service { get; set; }
        /// <summary>
        /// 리워드 레벨
        /// </summary>
        public byte RewardLevel { get; set; }
        /// <summary>
        /// 아이템 코드 이름
        /// </summary>
        public string ItemCodeName { get; set; } = null!;
        /// <summary>
        /// 수량
        /// </summary>
        public byte Quantity { get; set; }
        /// <summary>
        /// 가치
        /// </summary>
        public float Ratio { get; set; }
        /// <summary>
        /// 아이템 옵션
        /// </summary>
        public int Param1 { get; set; }
        /// <summary>
        /// 스페셜 옵션
        /// </summary>
        public int Param2 { get; set; }
        /// <summary>
        /// 아이템 옵션
        /// </summary>
        public string Param1Desc { get; set; } = null!;
        /// <summary>
        /// 스페셜 옵션
        /// </summary>
        public string Param2Desc { get; set; } = null!;
    }
}
