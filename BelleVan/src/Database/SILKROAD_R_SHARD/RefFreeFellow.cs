namespace Database.SILKROAD_R_SHARD
{
    /// <summary>
    /// 프리 펠로우
    /// </summary>
    public class RefFreeFellow
    {
        /// <summary>
        /// 서비스 여부. (3: 베트남, 6: 유럽 오픈SI3, 4: 중국 퍼블파트너사 OpenSI3, 8: 북미 OpenSI3, 9: 유럽 OpenSI4, 10: 중국 퍼블파트너사 OpenSI4)
        /// </summary>
        public short Service { get; set; }
        /// <summary>
        /// 프리 펠로우 ID
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 프리 펠로우 code name
        /// </summary>
        public string CodeName128 { get; set; }
    }
}
