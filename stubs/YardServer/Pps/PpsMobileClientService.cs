// Part of the yard server stand-in: the PPS yard server's mobile service (BRATEDOR.PPS.ServiceContract's IMobileClientContract) on in-memory data.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using BRATEDOR.PPS.ServiceContract.Data;
using BRATEDOR.PPS.ServiceContract.Enum;
using BRATEDOR.PPS.ServiceContract.Operation;

namespace YardServer.Pps
{
    /// <summary>
    /// Answers the operations the PPS client (BRATEDOR.PPS.Common.Client) calls at feature level 5 (article states at level
    /// 4); the older versions are not answered. Lookups that find nothing give null, lists are never
    /// null, and a call that cannot be done throws, which the caller gets as a SOAP fault.
    /// </summary>
    public sealed class PpsMobileClientService : IMobileClientContract
    {
        private readonly PpsYardData _data;
        private readonly SessionStore<SessionTokenV1> _sessions;

        public PpsMobileClientService(PpsYardData data, TimeSpan sessionTimeout)
        {
            _data = data;
            _sessions = new SessionStore<SessionTokenV1>(t => t.SessionId, sessionTimeout);

            if (_data.FeatureLevels != null)
                _data.FeatureLevels.StatusList = new ReadOnlyCollection<ElementStateDto>(
                    _data.ElementStates.Where(s => System.Enum.IsDefined(typeof(ElementState), s.State))
                                       .Select(s => new ElementStateDto(s.Id, s.ColorInt, s.Description, s.DescriptionShort, (ElementState)s.State))
                                       .ToList());

            // An element on a package stands where its package stands.
            foreach (var package in _data.Packages)
                MovePackage(package, FindPosition(package.LagerplatzId));
        }

        #region Features and session

        public FeatureLevels GetAvailableFeatures() => _data.FeatureLevels;

        public IEnumerable<ElementStateDtoV4> GetAvailableElementStateEntriesV4()
            => _data.ElementStates.Select(s => new ElementStateDtoV4(s.Id, s.ColorInt, s.Description, s.DescriptionShort, (ElementStateV4)s.State)).ToList();

        public SessionTokenV1 GetSessionTokenV1(string username, string password)
        {
            var user = _data.Users.FirstOrDefault(u => string.Equals(u.User?.Nachname, username, StringComparison.OrdinalIgnoreCase));
            if (user == null || user.Password != (password ?? string.Empty))
                return null;
            return _sessions.Add(new SessionTokenV1(user.User));
        }

        public bool KeepSessionAliveV1(SessionTokenV1 sessionToken) => _sessions.KeepAlive(sessionToken);

        #endregion

        #region Stores and store positions

        /// <summary>The stores of the user's Lager; a user of no Lager (0) sees them all.</summary>
        public IEnumerable<LagerplatzGruppeV5> GetLagerplatzGruppenV5(SessionTokenV1 sessionToken)
        {
            _sessions.Validate(sessionToken);
            return _data.Stores.Where(s => sessionToken.LagerId == 0 || s.StockId == sessionToken.LagerId).ToList();
        }

        public LagerplatzV5 GetLagerplatzByIdV5(int lagerplatzId) => FindPosition(lagerplatzId);

        public LagerplatzV5 GetLagerplatzByElectronicIdV5(string electronicId)
            => _data.Positions.FirstOrDefault(p => p.ElectronicId == electronicId)?.Position;

        public IEnumerable<LagerplatzV5> GetLagerplaetzeV5(int storeId)
            => _data.Positions.Select(p => p.Position).Where(p => p.StoreId == storeId).ToList();

        #endregion

        #region Packages

        public IEnumerable<PackageV5> GetPackagesByStorePositionIdV5(int storePositionId)
            => GetPackagesByStorePositionIdsV5(new[] { storePositionId });

        public IEnumerable<PackageV5> GetPackagesByStorePositionIdsV5(IEnumerable<int> storePositionIds)
        {
            var ids = new HashSet<int>(storePositionIds ?? Enumerable.Empty<int>());
            return _data.Packages.Where(p => ids.Contains(p.LagerplatzId))
                                 .Select(WithElements)
                                 .ToList();
        }

        private PackageV5 WithElements(PackageV5 package)
        {
            package.Elements = ElementsOf(package).Select(WithPosition).ToArray();
            return package;
        }

        #endregion

        #region Elements (articles)

        public ElementV5 GetElementV5(string electronicId)
        {
            var element = _data.Elements.FirstOrDefault(e => e.ElectronicId == electronicId)?.Element;
            return element == null ? null : WithPosition(element);
        }

        /// <summary>
        /// The elements of the store, or of the position when given. viewType is the client's
        /// ArticleListViewType: 0 quality check (produced or held elements), 1 store in (produced or
        /// stored elements), any other all of them.
        /// </summary>
        public IEnumerable<ElementV5> GetElementsByFilterIdV5(int viewType, int storeId, int? storePosId)
        {
            ElementStateV4[] states;
            switch (viewType)
            {
                case 0:
                    states = new[] { ElementStateV4.ProductionFinished, ElementStateV4.QcHold, ElementStateV4.FabHold };
                    break;
                case 1:
                    states = new[] { ElementStateV4.ProductionFinished, ElementStateV4.Inventory };
                    break;
                default:
                    states = null;
                    break;
            }
            return Elements.Where(e => storePosId.HasValue ? e.StockpositionId == storePosId.Value : e.StockId == storeId)
                           .Where(e => states == null || states.Contains(StateOf(e)))
                           .Select(WithPosition)
                           .ToList();
        }

        public IEnumerable<ElementV5> GetElementsBySearchV5(string searchText)
        {
            if (string.IsNullOrWhiteSpace(searchText))
                return new List<ElementV5>();
            bool Matches(string value) => value != null && value.IndexOf(searchText.Trim(), StringComparison.OrdinalIgnoreCase) >= 0;
            return _data.Elements.Where(e => Matches(e.ElectronicId) ||
                                             Matches(e.Element.ArticleProductInfoKey) ||
                                             Matches(e.Element.ArticleProductInfoDescription) ||
                                             Matches(e.Element.DetailNr) ||
                                             Matches(e.Element.OrderNo) ||
                                             Matches(e.Element.DrawingNo) ||
                                             Matches(e.Element.ThreeLetterCode) ||
                                             Matches(e.Element.RackNr))
                                 .Select(e => WithPosition(e.Element))
                                 .ToList();
        }

        public IEnumerable<ElementV5> GetElementsByLDispoV5(int ldispoId)
            => Elements.Where(e => e.DispoId == ldispoId).Select(WithPosition).ToList();

        public IEnumerable<ElementV5> GetElementsByLoadsheetV5(string drawingNumber, int stackId)
            => OfLoadsheet(drawingNumber, stackId).Select(WithPosition).ToList();

        public void SetElementCheckedV5(int elementId, bool isFt, bool check)
            => FindElement(elementId).Checked = check;

        public void SetStackCheckedV5(int drawingId, int drawingLe, int stackId, bool isFt, bool check)
        {
            foreach (var element in FindStack(drawingId, drawingLe, stackId))
                element.Checked = check;
        }

        public void SetElementStatusV5(int elementId, bool isFt, int statusId)
            => FindElement(elementId).StateId = KnownStatusId(statusId);

        public void SetStackStatusV5(int drawingId, int drawingLe, int stackId, bool isFt, int statusId)
        {
            KnownStatusId(statusId);
            foreach (var element in FindStack(drawingId, drawingLe, stackId))
                element.StateId = statusId;
        }

        /// <summary>The rack number of the rack (element) with that scan code; null for no rack.</summary>
        public string GetRackNumberByElectronicIdV5(int electronicTypeId, string scancode)
        {
            var element = _data.Elements.FirstOrDefault(e => e.ElectronicId == scancode)?.Element;
            return string.IsNullOrEmpty(element?.RackNr) ? null : element.RackNr;
        }

        #endregion

        #region Rebook

        public void RebookV5(ElementRebookDtoV5 element, int destinationStorePosId, bool doAnyway)
            => RebookElementsV5(new[] { element }, destinationStorePosId, doAnyway);

        /// <summary>
        /// Moves the packages named (by package id, by rack number, or a stack by drawing id, drawingLe
        /// and stack id) to the destination. A package with a rack number gets it on its elements.
        /// Without doAnyway a destination the elements do not fit on is refused (a sender fault).
        /// </summary>
        public void RebookElementsV5(IEnumerable<ElementRebookDtoV5> elementList, int destinationStorePosId, bool doAnyway)
        {
            var destination = FindPosition(destinationStorePosId)
                              ?? throw new InvalidOperationException($"Store position {destinationStorePosId} not found.");

            var moves = (elementList ?? Enumerable.Empty<ElementRebookDtoV5>())
                        .Select(dto => (Dto: dto, Packages: PackagesToRebook(dto)))
                        .ToList();
            var packages = moves.SelectMany(m => m.Packages).Distinct().ToList();

            if (!doAnyway)
            {
                var conflict = FindConflict(packages, destination);
                if (conflict != null)
                    throw new FaultException(conflict); // a refusal: a sender fault, which the client may force with doAnyway
            }

            foreach (var (dto, movedPackages) in moves)
            {
                foreach (var package in movedPackages)
                {
                    MovePackage(package, destination);
                    if (!dto.IsStack && dto.PackageId != 0 && !string.IsNullOrEmpty(dto.RackNumber))
                        foreach (var element in ElementsOf(package))
                            element.RackNr = dto.RackNumber;
                }
            }
        }

        private List<PackageV5> PackagesToRebook(ElementRebookDtoV5 dto)
        {
            if (dto.IsStack)
                return PackagesOf(FindStack(dto.DrawingId, dto.DrawingLe, dto.StackId));

            if (dto.PackageId == 0 && !string.IsNullOrEmpty(dto.RackNumber))
            {
                var rack = PackagesOf(Elements.Where(e => e.IsRack && e.RackNr == dto.RackNumber));
                return rack.Any() ? rack : throw new InvalidOperationException($"Rack {dto.RackNumber} not found.");
            }

            var package = _data.Packages.FirstOrDefault(p => p.Id == dto.PackageId)
                          ?? throw new InvalidOperationException($"Package {dto.PackageId} not found.");
            return new List<PackageV5> { package };
        }

        /// <summary>
        /// The position's L and B (when set) limit each element's length and width, its H the height
        /// of all elements stacked on it; the same units as the elements (mm).
        /// </summary>
        private string FindConflict(List<PackageV5> packages, LagerplatzV5 destination)
        {
            var moved = packages.SelectMany(ElementsOf).ToList();
            var tooLarge = moved.FirstOrDefault(e => (destination.L > 0 && e.Length > destination.L) ||
                                                     (destination.B > 0 && e.Width > destination.B));
            if (tooLarge != null)
                return $"Element {tooLarge.ArticleProductInfoKey} does not fit on store position {destination.Description}.";

            var staying = _data.Packages.Where(p => p.LagerplatzId == destination.Id && !packages.Contains(p))
                                        .SelectMany(ElementsOf);
            if (destination.H > 0 && staying.Concat(moved).Sum(e => e.Height) > destination.H)
                return $"Store position {destination.Description} is full.";

            return null;
        }

        private void MovePackage(PackageV5 package, LagerplatzV5 destination)
        {
            package.LagerplatzId = destination?.Id ?? package.LagerplatzId;
            foreach (var element in ElementsOf(package))
            {
                element.StockpositionId = package.LagerplatzId;
                element.StockId = destination?.StoreId ?? element.StockId;
            }
        }

        #endregion

        #region Deliveries (LDispo)

        public LDispoV5 GetLDispoByIdV5(int ldispoId) => FindDelivery(ldispoId);

        public IEnumerable<LDispoV5> GetLDispoByIdsV5(IEnumerable<int> ldispoIds)
            => (ldispoIds ?? Enumerable.Empty<int>()).Select(FindDelivery).Where(d => d != null).ToList();

        public LDispoV5 GetLDispoByElectronicIdV5(string electronicId)
            => _data.Deliveries.FirstOrDefault(d => d.ElectronicId == electronicId)?.Delivery;

        /// <summary>
        /// Deliveries of a date, open or loaded ones, open ones with wetcast or with other (hollowcore)
        /// elements, or the loadsheets still available: the stacks of elements on no delivery, each as
        /// a delivery of id 0 named by its drawing number and stack id.
        /// </summary>
        public IEnumerable<LDispoV5> GetLDispoByFilterV5(LDispoFilterV5 filter)
        {
            var deliveries = _data.Deliveries.Select(d => d.Delivery);
            switch (filter?.FilterType)
            {
                case DeliveryUnitFilterTypeV5.ViewTransportsByDate:
                    return deliveries.Where(d => d.DeliveryDate.Date == filter.DeliveryDate.Date).ToList();
                case DeliveryUnitFilterTypeV5.ViewOpenDeliveries:
                    return deliveries.Where(IsOpen).ToList();
                case DeliveryUnitFilterTypeV5.ViewLoadedDeliveries:
                    return deliveries.Where(d => d.StatusId == (int)LDispoStateV1.Loaded).ToList();
                case DeliveryUnitFilterTypeV5.ViewOpenHollowcoreDeliveries:
                    return deliveries.Where(d => IsOpen(d) && Elements.Any(e => e.DispoId == d.Id && !e.IsWetcast)).ToList();
                case DeliveryUnitFilterTypeV5.ViewOpenWetcastDeliveries:
                    return deliveries.Where(d => IsOpen(d) && Elements.Any(e => e.DispoId == d.Id && e.IsWetcast)).ToList();
                case DeliveryUnitFilterTypeV5.ViewAvailableLoadsheets:
                    return Elements.Where(e => e.DispoId == 0 && !string.IsNullOrEmpty(e.DrawingNo) && e.StackId > 0)
                                   .GroupBy(e => (e.DrawingNo, e.StackId))
                                   .Select(g => new LDispoV5
                                   {
                                       Key = $"{g.Key.DrawingNo}/{g.Key.StackId}",
                                       StatusId = (int)LDispoStateV1.Open,
                                       StockId = g.First().StockId,
                                       DeliveryDate = g.First().DeliveryStart,
                                       ThreeLetterCode = g.First().ThreeLetterCode,
                                       DrawingNumber = g.Key.DrawingNo,
                                       StackId = g.Key.StackId
                                   })
                                   .ToList();
                default:
                    return new List<LDispoV5>();
            }
        }

        /// <summary>
        /// Sets the trailer number and, with IsChecked, the delivery loaded (or open again). A
        /// loadsheet (LDispoId 0) is found by drawing number and stack id; its elements take the check.
        /// </summary>
        public void UpdateLDispoV5(LDispoUpdateV5 updateDto)
        {
            if (updateDto.LDispoId <= 0)
            {
                var loadsheet = OfLoadsheet(updateDto.DrawingNumber, updateDto.StackId).ToList();
                if (!loadsheet.Any())
                    throw new InvalidOperationException($"Loadsheet {updateDto.DrawingNumber}/{updateDto.StackId} not found.");
                if (updateDto.IsChecked.HasValue)
                    loadsheet.ForEach(e => e.Checked = updateDto.IsChecked.Value);
                return;
            }

            var delivery = FindDelivery(updateDto.LDispoId)
                           ?? throw new InvalidOperationException($"Delivery {updateDto.LDispoId} not found.");
            if (updateDto.TrailerNumber != null)
                delivery.TrailerNumber = updateDto.TrailerNumber;
            if (updateDto.IsChecked.HasValue)
                delivery.StatusId = (int)(updateDto.IsChecked.Value ? LDispoStateV1.Loaded : LDispoStateV1.Open);
        }

        private static bool IsOpen(LDispoV5 delivery)
            => delivery.StatusId == (int)LDispoStateV1.Open ||
               delivery.StatusId == (int)LDispoStateV1.LsSperre ||
               delivery.StatusId == (int)LDispoStateV1.InPlanning;

        #endregion

        #region Lookups

        private IEnumerable<ElementV5> Elements => _data.Elements.Select(e => e.Element);

        private LagerplatzV5 FindPosition(int id) => _data.Positions.FirstOrDefault(p => p.Position.Id == id)?.Position;

        private LDispoV5 FindDelivery(int id) => _data.Deliveries.FirstOrDefault(d => d.Delivery.Id == id)?.Delivery;

        private ElementV5 FindElement(int id)
            => Elements.FirstOrDefault(e => e.Id == id) ?? throw new InvalidOperationException($"Element {id} not found.");

        private List<ElementV5> FindStack(int drawingId, int drawingLe, int stackId)
        {
            var stack = Elements.Where(e => e.DrawingId == drawingId && e.DrawingLe == drawingLe && e.StackId == stackId).ToList();
            return stack.Any() ? stack : throw new InvalidOperationException($"Stack {drawingId}/{drawingLe}/{stackId} not found.");
        }

        private IEnumerable<ElementV5> OfLoadsheet(string drawingNumber, int stackId)
            => Elements.Where(e => e.DrawingNo == drawingNumber && e.StackId == stackId);

        private IEnumerable<ElementV5> ElementsOf(PackageV5 package) => Elements.Where(e => e.PackageId == package.Id);

        private List<PackageV5> PackagesOf(IEnumerable<ElementV5> elements)
            => elements.Select(e => e.PackageId).Distinct()
                       .Select(id => _data.Packages.FirstOrDefault(p => p.Id == id))
                       .Where(p => p != null)
                       .ToList();

        private ElementV5 WithPosition(ElementV5 element)
        {
            element.CurrentStorePosition = FindPosition(element.StockpositionId);
            return element;
        }

        private ElementStateV4 StateOf(ElementV5 element)
            => (ElementStateV4)(_data.ElementStates.FirstOrDefault(s => s.Id == element.StateId)?.State ?? element.StateId);

        private int KnownStatusId(int statusId)
            => !_data.ElementStates.Any() || _data.ElementStates.Any(s => s.Id == statusId)
                   ? statusId
                   : throw new InvalidOperationException($"Status {statusId} is not configured.");

        #endregion

        #region Not called by the client (it uses level 5)

        public IEnumerable<LagerplatzGruppeV1> GetLagerplatzGruppenV1(SessionTokenV1 sessionToken) => throw new NotImplementedException();
        public LagerplatzV1 GetLagerplatzByElectronicIdV1(string electronicId) => throw new NotImplementedException();
        public LagerplatzV1 GetLagerplatzByIdV1(int lagerplatzId) => throw new NotImplementedException();
        public IEnumerable<LagerplatzV1> GetLagerplaetzeV1(int storeId) => throw new NotImplementedException();
        public IEnumerable<Lagerplatz_ExtV1> GetLagerplaetzeExtV1(int storeId) => throw new NotImplementedException();
        public ElementV1 GetElementV1(string electronicId) => throw new NotImplementedException();
        public IEnumerable<ElementV1> GetElementsByLDispoV1(int ldispoId) => throw new NotImplementedException();
        public void SetElementCheckedV1(int elementId, bool isFt, bool check) => throw new NotImplementedException();
        public void RebookV1(int packageId, bool isFt, int destinationStorePosId, bool doAnyway, int? storeCommissId, int? transportId) => throw new NotImplementedException();
        public PackageV1 GetPackageV1(string electronicId) => throw new NotImplementedException();
        public IEnumerable<PackageV1> GetPackagesByStorePositionIdV1(int storePositionId) => throw new NotImplementedException();
        public LDispoV1 GetLDispoByIdV1(int ldispoId) => throw new NotImplementedException();
        public LDispoV1 GetLDispoByElectronicIdV1(string electronicId) => throw new NotImplementedException();
        public IEnumerable<LDispoV1> GetLDispoByDateV1(DateTime date) => throw new NotImplementedException();
        public void UpdateLDispoV1(int ldispoId, LDispoUpdateV1 updateDto) => throw new NotImplementedException();
        public IEnumerable<LagerplatzGruppeV2> GetLagerplatzGruppenV2(SessionTokenV1 sessionToken) => throw new NotImplementedException();
        public LagerplatzV2 GetLagerplatzByElectronicIdV2(string electronicId) => throw new NotImplementedException();
        public LagerplatzV2 GetLagerplatzByIdV2(int lagerplatzId) => throw new NotImplementedException();
        public IEnumerable<LagerplatzV2> GetLagerplaetzeV2(int storeId) => throw new NotImplementedException();
        public IEnumerable<Lagerplatz_ExtV2> GetLagerplaetzeExtV2(int storeId) => throw new NotImplementedException();
        public ElementV2 GetElementV2(string electronicId) => throw new NotImplementedException();
        public IEnumerable<ElementV2> GetElementsByFilterIdV2(int viewType, int storeId, int? storePosId) => throw new NotImplementedException();
        public IEnumerable<ElementV2> GetElementsByLDispoV2(int ldispoId) => throw new NotImplementedException();
        public IEnumerable<ElementV2> GetElementsBySearchV2(string searchText) => throw new NotImplementedException();
        public IEnumerable<ElementV2> GetElementsByLoadsheetV2(string drawingNumber, int stackId) => throw new NotImplementedException();
        public void SetElementCheckedV2(int elementId, bool isFt, bool check) => throw new NotImplementedException();
        public void SetElementStatusV2(int elementId, bool isFt, int statusId) => throw new NotImplementedException();
        public void RebookV2(ElementRebookDtoV2 element, int destinationStorePosId, bool doAnyway) => throw new NotImplementedException();
        public void RebookElementsV2(IEnumerable<ElementRebookDtoV2> elementList, int destinationStorePosId, bool doAnyway) => throw new NotImplementedException();
        public PackageV2 GetPackageV2(string electronicId) => throw new NotImplementedException();
        public IEnumerable<PackageV2> GetPackagesByStorePositionIdV2(int storePositionId) => throw new NotImplementedException();
        public IEnumerable<PackageV2> GetPackagesByStorePositionIdsV2(IEnumerable<int> storePositionIds) => throw new NotImplementedException();
        public LDispoV2 GetLDispoByIdV2(int ldispoId) => throw new NotImplementedException();
        public LDispoV2 GetLDispoByElectronicIdV2(string electronicId) => throw new NotImplementedException();
        public IEnumerable<LDispoV2> GetLDispoByDateV2(DateTime date) => throw new NotImplementedException();
        public void UpdateLDispoV2(int ldispoId, LDispoUpdateV2 updateDto) => throw new NotImplementedException();
        public IEnumerable<LagerplatzGruppeV3> GetLagerplatzGruppenV3(SessionTokenV1 sessionToken) => throw new NotImplementedException();
        public LagerplatzV3 GetLagerplatzByElectronicIdV3(string electronicId) => throw new NotImplementedException();
        public LagerplatzV3 GetLagerplatzByIdV3(int lagerplatzId) => throw new NotImplementedException();
        public IEnumerable<LagerplatzV3> GetLagerplaetzeV3(int storeId) => throw new NotImplementedException();
        public IEnumerable<Lagerplatz_ExtV3> GetLagerplaetzeExtV3(int storeId) => throw new NotImplementedException();
        public IEnumerable<ElementStateDtoV3> GetAvailableElementStateEntries() => throw new NotImplementedException();
        public ElementV3 GetElementV3(string electronicId) => throw new NotImplementedException();
        public IEnumerable<ElementV3> GetElementsByFilterIdV3(int viewType, int storeId, int? storePosId) => throw new NotImplementedException();
        public IEnumerable<ElementV3> GetElementsByLDispoV3(int ldispoId) => throw new NotImplementedException();
        public IEnumerable<ElementV3> GetElementsBySearchV3(string searchText) => throw new NotImplementedException();
        public IEnumerable<ElementV3> GetElementsByLoadsheetV3(string drawingNumber, int stackId) => throw new NotImplementedException();
        public void SetElementCheckedV3(int elementId, bool isFt, bool check) => throw new NotImplementedException();
        public void SetElementStatusV3(int elementId, bool isFt, int statusId) => throw new NotImplementedException();
        public void RebookV3(ElementRebookDtoV3 element, int destinationStorePosId, bool doAnyway) => throw new NotImplementedException();
        public void RebookElementsV3(IEnumerable<ElementRebookDtoV3> elementList, int destinationStorePosId, bool doAnyway) => throw new NotImplementedException();
        public PackageV3 GetPackageV3(string electronicId) => throw new NotImplementedException();
        public IEnumerable<PackageV3> GetPackagesByStorePositionIdV3(int storePositionId) => throw new NotImplementedException();
        public IEnumerable<PackageV3> GetPackagesByStorePositionIdsV3(IEnumerable<int> storePositionIds) => throw new NotImplementedException();
        public LDispoV3 GetLDispoByIdV3(int ldispoId) => throw new NotImplementedException();
        public LDispoV3 GetLDispoByElectronicIdV3(string electronicId) => throw new NotImplementedException();
        public IEnumerable<LDispoV3> GetLDispoByFilterV3(LDispoFilterV3 filter) => throw new NotImplementedException();
        public void UpdateLDispoV3(LDispoUpdateV3 updateDto) => throw new NotImplementedException();
        public IEnumerable<LagerplatzGruppeV4> GetLagerplatzGruppenV4(SessionTokenV1 sessionToken) => throw new NotImplementedException();
        public LagerplatzV4 GetLagerplatzByElectronicIdV4(string electronicId) => throw new NotImplementedException();
        public LagerplatzV4 GetLagerplatzByIdV4(int lagerplatzId) => throw new NotImplementedException();
        public IEnumerable<LagerplatzV4> GetLagerplaetzeV4(int storeId) => throw new NotImplementedException();
        public IEnumerable<Lagerplatz_ExtV4> GetLagerplaetzeExtV4(int storeId) => throw new NotImplementedException();
        public ElementV4 GetElementV4(string electronicId) => throw new NotImplementedException();
        public IEnumerable<ElementV4> GetElementsByFilterIdV4(int viewType, int storeId, int? storePosId) => throw new NotImplementedException();
        public IEnumerable<ElementV4> GetElementsByLDispoV4(int ldispoId) => throw new NotImplementedException();
        public IEnumerable<ElementV4> GetElementsBySearchV4(string searchText) => throw new NotImplementedException();
        public IEnumerable<ElementV4> GetElementsByLoadsheetV4(string drawingNumber, int stackId) => throw new NotImplementedException();
        public void SetElementCheckedV4(int elementId, bool isFt, bool check) => throw new NotImplementedException();
        public void SetElementStatusV4(int elementId, bool isFt, int statusId) => throw new NotImplementedException();
        public string GetRackNumberByElectronicIdV4(int electronicTypeId, string scancode) => throw new NotImplementedException();
        public void RebookV4(ElementRebookDtoV4 element, int destinationStorePosId, bool doAnyway) => throw new NotImplementedException();
        public void RebookElementsV4(IEnumerable<ElementRebookDtoV4> elementList, int destinationStorePosId, bool doAnyway) => throw new NotImplementedException();
        public PackageV4 GetPackageV4(string electronicId) => throw new NotImplementedException();
        public IEnumerable<PackageV4> GetPackagesByStorePositionIdV4(int storePositionId) => throw new NotImplementedException();
        public IEnumerable<PackageV4> GetPackagesByStorePositionIdsV4(IEnumerable<int> storePositionIds) => throw new NotImplementedException();
        public LDispoV4 GetLDispoByIdV4(int ldispoId) => throw new NotImplementedException();
        public LDispoV4 GetLDispoByElectronicIdV4(string electronicId) => throw new NotImplementedException();
        public IEnumerable<LDispoV4> GetLDispoByFilterV4(LDispoFilterV4 filter) => throw new NotImplementedException();
        public void UpdateLDispoV4(LDispoUpdateV4 updateDto) => throw new NotImplementedException();
        public IEnumerable<Lagerplatz_ExtV5> GetLagerplaetzeExtV5(int storeId) => throw new NotImplementedException();
        public PackageV5 GetPackageV5(string electronicId) => throw new NotImplementedException();

        #endregion
    }
}
