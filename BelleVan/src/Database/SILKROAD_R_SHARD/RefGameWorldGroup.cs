using System.Collections.Generic;

namespace Database.SILKROAD_R_SHARD
{
    /// <summary>
    /// 게임 월드 그룹
    /// </summary>
    public class RefGameWorldGroup
    {
        /// <summary>
        /// 게임 월드 그룹 ID
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 코드 이름
        /// </summary>
        public string CodeName128 { get; set; } = null!;
        /// <summary>
        /// 객체 이름
        /// </summary>
        public string ObjName128 { get; set; } = null!;
        /// <summary>
        /// 설정 그룹 코드 이름
        /// </summary>
        public string ConfigGroupCodeName128 { get; set; } = null!;

        /// <summary>
        /// Starts as an empty list, so new groups can be enumerated or added to without a null
        /// check; virtual lets EF Core lazy-loading proxies override it.
        /// </summary>
        public virtual ICollection<RefGameWorldBindGameWorldGroup> RefGameWorldBindGameWorldGroups { get; set; } = new List<RefGameWorldBindGameWorldGroup>();
    }
}
