/*
 * Package states rise with listing order from 100 to 1400 and mostly reuse ArticleStateV1 names,
 * but most numbers differ, for example Defective is 400 here and 310 there, so a numeric cast
 * between the two does not keep the state.
 */
namespace BRATEDOR.BELRAVEL.ServiceContract.Enum
{
    public enum PackageStateV1 : ushort
    {
        Defined = 100,
        StoredOut = 200,
        BuildingUpPackage = 300,
        Defective = 400,
        Incomplete = 500,
        Completed = 600,
        RealValuesInvalid = 690,
        RealValuesStored = 700,

        Stored = 800,
        AssignedToPslip = 810,
        AssignedToDlvunit = 820,
        PreparedForPrecommissioning = 830,
        Precommissioning = 840,
        Precommissioned = 850,

        PrepareForLoading = 890,
        ReadyToLoad = 900,
        ReadyToRestore = 1000,
        Loading = 1100,
        Loaded = 1200,
        Delivered = 1300,
        Deleted = 1400
    }
}
