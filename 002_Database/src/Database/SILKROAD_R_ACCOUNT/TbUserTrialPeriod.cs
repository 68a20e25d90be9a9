namespace Database.SILKROAD_R_ACCOUNT;

public partial class TbUserTrialPeriod
{
    public int Jid { get; set; }
}
