namespace Database.SILKROAD_R_SHARD
{
    /// <summary>
    /// 공지사항 카테고리 트리
    /// </summary>
    public class RefFmnCategoryTree
    {
        /// <summary>
        /// 서비스 여부. (3: 베트남, 6: 유럽 오픈SI3, 4: 중국 퍼블파트너사 OpenSI3, 8: 북미 OpenSI3, 9: 유럽 OpenSI4, 10: 중국 퍼블파트너사 OpenSI4)
        /// </summary>
        public byte Service { get; set; }
        /// <summary>
        /// 카테고리
        /// </summary>
        public string CategoryName { get; set; } = null!;
        /// <summary>
        /// 공지사항 TID 그룹 ID
        /// </summary>
        public int TidGroupId { get; set; }
        /// <summary>
        /// 문자 길이
        /// </summary>
        public string StringId { get; set; } = null!;
        /// <summary>
        /// 카테고리 트리 깊이
        /// </summary>
        public byte Degree { get; set; }
        /// <summary>
        /// 부모 카테고리
        /// </summary>
        public string ParentCategoryName { get; set; } = null!;

    }
}
