namespace Database.SILKROAD_R_SHARD
{
    /// <summary>
    /// 프리 아바타
    /// </summary>
    public class RefFreeAvatar
    {
        /// <summary>
        /// 서비스 여부. (3: 베트남, 6: 유럽 오픈SI3, 4: 중국 퍼블파트너사 OpenSI3, 8: 북미 OpenSI3, 9: 유럽, 10: 중국 퍼블파트너사 OpenSI4)
        /// </summary>
        public short Service { get; set; }
        /// <summary>
        /// 프리 아바타 ID
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Hat(구버전)
        /// </summary>
        public string Hat { get; set; }
        /// <summary>
        /// Dress(구버전)
        /// </summary>
        public string Dress { get; set; }
        /// <summary>
        /// Hat(개선버전)
        /// </summary>
        public string Attach { get; set; }
    }
}
