namespace Database.SILKROAD_R_SHARD
{
    /// <summary>
    /// 공지사항 TID
    /// </summary>
    public class RefFmnTidGroup
    {
        /// <summary>
        /// 공지사항 TID 그룹 ID
        /// </summary>
        public int TidGroupId { get; set; }
        /// <summary>
        /// 공지사항 TID // 실제로는 문자 길이
        /// </summary>
        public string TidGroupName { get; set; } = null!;
    }
}
