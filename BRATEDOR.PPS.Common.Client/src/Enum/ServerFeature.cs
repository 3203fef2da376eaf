/*
 * Server features are numbered implicitly from zero in declaration order, so reordering members
 * changes their values.
 */
using System;

namespace BRATEDOR.PPS.Common.Client.Enum
{
    public enum ServerFeature
    {
        MobileInfo,
        ArticleInfo,
        StorePosition,
        StoreCommiss,
        Rebook,
        StorePackage,
        DeliveryUnit,
        DeliveryUnitItem,
        ArticleState,
    }
}
