namespace Biding.Database.Repository
{
    /// <summary>
    /// Small holders for the rows joined step by step in
    /// AdvertiserAdjustementPercentageRepository's queries.
    /// </summary>
    public record di<T1, T2>(T1 a, T2 s);
    public record di<T1, T2, T3>(T1 a, T2 s, T3 subadv);
    public record di<T1, T2, T3, T4>(T1 a, T2 s, T3 subadv, T4 subadvc);
    public record di<T1, T2, T3, T4, T5>(T1 a, T2 s, T3 subadv, T4 subadvc, T5 subbc);
    public record dr<T1, T2, T3, T4, T5, T6, T7, T8>(T1 aap, T2 s, T3 subadv, T4 subp, T5 subadvc, T6 subcomp, T7 subb, T8 subbc);
}
