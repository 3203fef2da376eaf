/*
 * State handler for article products that says, for a raw int state value, whether fabrication
 * hold, quality check hold or reset, and scrap are possible.
 */
using System;

namespace BRATEDOR.Stockyard.Common.Enum
{
    public interface IArticleProductStateHandler : IEnumValueHandler
    {
        bool IsPossibleSetFabricationHold(int value);

        bool IsPossibleSetQualityCheckHold(int value);
        bool IsPossibleResetQualityCheckHold(int value);

        bool IsPossibleScrap(int value);
    }
}
