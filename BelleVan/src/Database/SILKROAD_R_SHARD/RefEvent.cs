namespace Database.SILKROAD_R_SHARD
{
    /// <summary>
    /// 이벤트
    /// </summary>
    public class RefEvent
    {
        /// <summary>
        /// 서비스 여부. (3: 베트남, 6: 유럽 오픈SI3, 4: 중국 퍼블파트너사 OpenSI3, 8: 북미 OpenSI3, 9: 유럽 OpenSI4, 10: 중국 퍼블파트너사 OpenSI4 )
        /// </summary>
        public byte Service { get; set; }
        /// <summary>
        /// 축제 ID
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 스케줄 code name
        /// </summary>
        public string ScheduleName { get; set; }
        /// <summary>
        /// 스케줄 개수
        /// </summary>
        public int ScheduleCount { get; set; }
        /// <summary>
        /// 코드 이름
        /// </summary>
        public string CodeName { get; set; } = null!;
        /// <summary>
        /// 설명
        /// </summary>
        public string DescName { get; set; } = null!;
    }
}
