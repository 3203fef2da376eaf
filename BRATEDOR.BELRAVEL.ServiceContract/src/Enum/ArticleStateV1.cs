/*
 * Numbers article states in ascending listing order, grouped by hundreds with steps of ten, for
 * example 500 Stored to 550 Precommissioned; no member is zero, so default(ArticleStateV1) is an
 * unnamed 0.
 */
namespace BRATEDOR.BELRAVEL.ServiceContract.Enum
{
    public enum ArticleStateV1 : ushort
    {
        Defined = 100,

        JustInProduction = 200,
        Produced = 210,
        Dry = 220,
        StoredOut = 230,
        BuildingUpArticle = 300,
        Defective = 310,
        Incomplete = 320,
        Completed = 400,
        RealValuesInvalid = 440,
        RealValuesStored = 450,

        Stored = 500,
        AssignedToPSlip = 510,
        AssignedToDlvUnit = 520,
        PreparedForPrecommissioning = 530,
        Precommissioning = 540,
        Precommissioned = 550,

        PrepareForLoading = 600,
        ReadyToLoad = 610,
        ReadyToRestore = 620,
        PrepareForRestore = 630,

        Loading = 640,
        Loaded = 650,

        Delivered = 700,
        Deleted = 800
    }
}
