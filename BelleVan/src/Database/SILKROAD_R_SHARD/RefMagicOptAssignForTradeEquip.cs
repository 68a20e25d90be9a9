namespace Database.SILKROAD_R_SHARD
{
    /// <summary>
    /// 거래 가능한 장비의 마법옵션 할당 코드 이름
    /// </summary>
    public class RefMagicOptAssignForTradeEquip
    {
        /// <summary>
        /// 서비스 여부. (3: 베트남, 6: 유럽 오픈SI3, 4: 중국 퍼블파트너사 OpenSI3, 8: 북미 OpenSI3, 9: 유럽, 10: 중국 퍼블파트너사  OpenSI4)
        /// </summary>
        public int Service { get; set; }
        /// <summary>
        /// 종족
        /// </summary>
        public byte Race { get; set; }
        /// <summary>
        /// 아이템 대분류
        /// </summary>
        public byte Tid3 { get; set; }
        /// <summary>
        /// 아이템 타입
        /// </summary>
        public byte Tid4 { get; set; }
        /// <summary>
        /// #1 mopt 능력치 ID
        /// </summary>
        public string AvailMopt1 { get; set; } = null!;
        /// <summary>
        /// #2 mopt 능력치 ID
        /// </summary>
        public string AvailMopt2 { get; set; } = null!;
        /// <summary>
        /// #3 mopt 능력치 ID
        /// </summary>
        public string AvailMopt3 { get; set; } = null!;
        /// <summary>
        /// #4 mopt 능력치 ID
        /// </summary>
        public string AvailMopt4 { get; set; } = null!;
        /// <summary>
        /// #5 mopt 능력치 ID
        /// </summary>
        public string AvailMopt5 { get; set; } = null!;
        /// <summary>
        /// #6 mopt 능력치 ID
        /// </summary>
        public string AvailMopt6 { get; set; } = null!;
        /// <summary>
        /// #7 mopt 능력치 ID
        /// </summary>
        public string AvailMopt7 { get; set; } = null!;
        /// <summary>
        /// #8 mopt 능력치 ID
        /// </summary>
        public string AvailMopt8 { get; set; } = null!;
        /// <summary>
        /// #9 mopt 능력치 ID
        /// </summary>
        public string AvailMopt9 { get; set; } = null!;
        /// <summary>
        /// #10 mopt 능력치 ID
        /// </summary>
        public string AvailMopt10 { get; set; } = null!;
        /// <summary>
        /// #11 mopt 능력치 ID
        /// </summary>
        public string AvailMopt11 { get; set; } = null!;
        /// <summary>
        /// #12 mopt 능력치 ID
        /// </summary>
        public string AvailMopt12 { get; set; } = null!;
        /// <summary>
        /// #13 mopt 능력치 ID
        /// </summary>
        public string AvailMopt13 { get; set; } = null!;
        /// <summary>
        /// #14 mopt 능력치 ID
        /// </summary>
        public string AvailMopt14 { get; set; } = null!;
        /// <summary>
        /// #15 mopt 능력치 ID
        /// </summary>
        public string AvailMopt15 { get; set; } = null!;
        /// <summary>
        /// #16 mopt 능력치 ID
        /// </summary>
        public string AvailMopt16 { get; set; } = null!;
        /// <summary>
        /// #17 mopt 능력치 ID
        /// </summary>
        public string AvailMopt17 { get; set; } = null!;
        /// <summary>
        /// #18 mopt 능력치 ID
        /// </summary>
        public string AvailMopt18 { get; set; } = null!;
        /// <summary>
        /// #19 mopt 능력치 ID
        /// </summary>
        public string AvailMopt19 { get; set; } = null!;
        /// <summary>
        /// #20 mopt 능력치 ID
        /// </summary>
        public string AvailMopt20 { get; set; } = null!;
        /// <summary>
        /// #21 mopt 능력치 ID
        /// </summary>
        public string AvailMopt21 { get; set; } = null!;
        /// <summary>
        /// #22 mopt 능력치 ID
        /// </summary>
        public string AvailMopt22 { get; set; } = null!;
        /// <summary>
        /// #23 mopt 능력치 ID
        /// </summary>
        public string AvailMopt23 { get; set; } = null!;
        /// <summary>
        /// #24 mopt 능력치 ID
        /// </summary>
        public string AvailMopt24 { get; set; } = null!;
        /// <summary>
        /// #25 mopt 능력치 ID
        /// </summary>
        public string AvailMopt25 { get; set; } = null!;
    }
}
