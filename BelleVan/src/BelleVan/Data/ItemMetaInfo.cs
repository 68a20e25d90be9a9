namespace BelleVan.Data
{
    /// <summary>
    /// The display metadata of one item, as SroItemStatsService.GetItemInfo fills it and the item
    /// DTO mappers read it.
    /// </summary>
    public class ItemMetaInfo
    {
        public string ItemType { get; set; }
        public string Degree { get; set; }
        public string Race { get; set; }
        public string Gender { get; set; }
        public string MountingPart { get; set; }
        public string SoxType { get; set; }
        public string SoxName { get; set; }
        public int ReqLevel { get; set; }
        public int Advance { get; set; }
        public string TimeEnd { get; set; }
        public string MasteryLevel { get; set; }
    }
}
