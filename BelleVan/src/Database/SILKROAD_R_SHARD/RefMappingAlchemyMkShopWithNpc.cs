namespace Database.SILKROAD_R_SHARD
{
    /// <summary>
    /// 연금 NPC와 상점 매핑
    /// </summary>
    public class RefMappingAlchemyMkShopWithNpc
    {
        /// <summary>
        /// 서비스 여부. (3: 베트남, 6: 유럽 오픈SI3, 4: 중국 퍼블파트너사 OpenSI3, 8: 북미 OpenSI3, 9: 유럽 OpenSI4, 10: 중국 퍼블파트너사 OpenSI4)
        /// </summary>
        public byte Service { get; set; }
        /// <summary>
        /// NPC 코드 이름
        /// </summary>
        public string NpcCodeName { get; set; } = null!;
        /// <summary>
        /// 상점 코드 이름
        /// </summary>
        public string ShopCodeName { get; set; } = null!;
    }
}
