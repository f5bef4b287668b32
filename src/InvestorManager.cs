/// <summary>
/// Singleton holding two lifetime totals as public, writable double fields.
/// </summary>
public class InvestorManager : SingletonInstance<InvestorManager>
{
    public double LifeTimeInvestorsEarned;
    public double LifeTimeEarnings;
}
