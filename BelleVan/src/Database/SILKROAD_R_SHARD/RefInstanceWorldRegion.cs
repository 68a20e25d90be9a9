namespace Database.SILKROAD_R_SHARD
{
    /// <summary>
    /// 월드 전체에서 바라보는 인던 구역
    /// </summary>
    public class RefInstanceWorldRegion
    {
        /// <summary>
        /// 월드 ID
        /// </summary>
        public int WorldId { get; set; }
        /// <summary>
        /// 구역 ID
        /// </summary>
        public short RegionId { get; set; }
    }
}
