// Part of the yard server stand-in: the BELRAVEL yard server's mobile service (BRATEDOR.BELRAVEL.ServiceContract's IMobileClientContract) on in-memory data.
using System;
using System.Collections.Generic;
using System.Linq;
using BRATEDOR.BELRAVEL.ServiceContract.Data;
using BRATEDOR.BELRAVEL.ServiceContract.Enum;
using BRATEDOR.BELRAVEL.ServiceContract.Operation;
using BRATEDOR.BELRAVEL.ServiceContract.Tools;

namespace YardServer.Belravel
{
    /// <summary>
    /// Answers the operations the BELRAVEL client (BRATEDOR.BELRAVEL.Common.Client) calls. Lookups that find nothing give null,
    /// lists are never null, and a call that cannot be done throws, which the caller gets as a SOAP
    /// fault. Changes go to the phones as IServerNotificationContract events; a rebook request is
    /// answered by ResponseRebook(sessionId, isOk) after the call has returned.
    /// </summary>
    public sealed class BelravelMobileClientService : IMobileClientContract, IPendingNotifications
    {
        private readonly BelravelYardData _data;
        private readonly SessionStore<SessionTokenV1> _sessions;
        private readonly IServerNotificationContract _notifications;
        private List<Action> _pendingNotifications = new List<Action>();
        private uint _lastSessionNumber;

        public BelravelMobileClientService(BelravelYardData data, TimeSpan sessionTimeout, IServerNotificationContract notifications)
        {
            _data = data;
            _sessions = new SessionStore<SessionTokenV1>(t => t.SessionId, sessionTimeout);
            _notifications = notifications;
        }

        public IReadOnlyList<Action> TakePendingNotifications()
        {
            var pending = _pendingNotifications;
            _pendingNotifications = new List<Action>();
            return pending;
        }

        private void Notify(Action<IServerNotificationContract> notification)
            => _pendingNotifications.Add(() => notification(_notifications));

        #region Features and session

        public FeatureLevels GetAvailableFeatures() => _data.FeatureLevels;

        public FunctionsVisibility GetFunctionsVisibility() => _data.FunctionsVisibility;

        public SessionTokenV1 GetSessionTokenV1(string username, string password)
        {
            var user = _data.Users.FirstOrDefault(u => string.Equals(u.UserName, username, StringComparison.OrdinalIgnoreCase));
            if (user == null || user.Password != (password ?? string.Empty))
                return null;
            return _sessions.Add(new SessionTokenV1(user.UserId, user.UserName, $"{Guid.NewGuid():N}-{++_lastSessionNumber}"));
        }

        public bool KeepSessionAliveV1(SessionTokenV1 sessionToken) => _sessions.KeepAlive(sessionToken);

        #endregion

        #region Articles, stores and store positions

        public ArticleV1 GetArticleInfoV1(string electronicId) => FindArticle(electronicId)?.Article;

        public ArticlePositionV1 GetArticlePositionV1(string electronicId)
        {
            var found = FindArticle(electronicId);
            return found == null ? null : new ArticlePositionV1(found.Value.Article, found.Value.StorePackage.StorePos_Id);
        }

        /// <summary>The position with that scan code, or the position of the article with it.</summary>
        public StorePositionV1 GetStorePositionV1(string electronicId)
            => _data.StorePositions.FirstOrDefault(p => p.ElectronicId == electronicId)
               ?? FindPosition(FindArticle(electronicId)?.StorePackage.StorePos_Id ?? 0);

        public StoreV1[] GetStoresV1() => _data.Stores;

        public StorePositionV1[] GetStorePositionsV1() => _data.StorePositions;

        public StorePackageShortV1[] GetStorePackagesShortV1(uint storeId)
            => _data.StorePackages.Where(p => FindPosition(p.StorePos_Id)?.StoreId == storeId)
                                  .Select(p => new StorePackageShortV1(p.StorePos_Id, p.Package.PackageId, p.Package.Description))
                                  .ToArray();

        public StorePackageV1[] GetStorePositionPackagesV1(int storePosition_Id)
            => _data.StorePackages.Where(p => p.StorePos_Id == storePosition_Id).OrderBy(p => p.StoreOrder).ToArray();

        public StorageResourceV1[] GetStorageResourcesV1() => _data.StorageResources;

        #endregion

        #region Rebook

        public void RequestRebookV1(SessionTokenV1 sessionToken, uint packageId, int destinationStorePos_Id, bool doAnyway, int? storeCommiss_Id, uint? transportId)
            => RequestRebookV2(sessionToken, packageId, destinationStorePos_Id, doAnyway, storeCommiss_Id, transportId, null);

        /// <summary>
        /// Moves the package onto the destination (on top of what lies there). A locked destination,
        /// or one other than the planned destination of the package's store commission, is refused
        /// unless doAnyway. A given store commission and transport are done by the rebook. The whole
        /// package moves, its carrier too (keepCarrier is not told apart).
        /// </summary>
        public void RequestRebookV2(SessionTokenV1 sessionToken, uint packageId, int destinationStorePos_Id, bool doAnyway, int? storeCommiss_Id, uint? transportId, bool? keepCarrier)
        {
            _sessions.Validate(sessionToken);
            var package = _data.StorePackages.FirstOrDefault(p => p.Package.PackageId == packageId)
                          ?? throw new InvalidOperationException($"Package {packageId} not found.");
            var destination = FindPosition(destinationStorePos_Id)
                              ?? throw new InvalidOperationException($"Store position {destinationStorePos_Id} not found.");
            var storeCommiss = storeCommiss_Id.HasValue
                                   ? FindStoreCommiss(storeCommiss_Id.Value) ?? throw new InvalidOperationException($"CommissOrTransportNotFoundFaultV1: store commission {storeCommiss_Id} not found.")
                                   : null;
            var transport = transportId > 0
                                ? _data.Transports.FirstOrDefault(t => t.Id == transportId || t.TransportId == transportId) ?? throw new InvalidOperationException($"CommissOrTransportNotFoundFaultV1: transport {transportId} not found.")
                                : null;

            var plannedBy = storeCommiss ?? OpenStoreCommissions().FirstOrDefault(c => c.PackageId == packageId);
            var isConflict = IsLocked(destination) ||
                             (plannedBy != null && plannedBy.PlannedDestPosition_Id != 0 && plannedBy.PlannedDestPosition_Id != destination.Id);
            if (isConflict && !doAnyway)
            {
                Notify(n => n.ResponseRebook(sessionToken.SessionId, false));
                return;
            }

            MovePackages(new[] { package }, destination);
            if (storeCommiss != null)
            {
                SetStoreCommissState(storeCommiss, (ushort)StoreCommissStateV1.Ready);
                transport = transport ?? OpenTransportOf(storeCommiss);
            }
            if (transport != null)
                SetTransportState(transport, (ushort)TransportStateV1.Ready);
            Notify(n => n.ResponseRebook(sessionToken.SessionId, true));
        }

        public void RequestRebookByPositionsV1(SessionTokenV1 sessionToken, int sourceStorePos_Id, int destinationStorePos_Id, bool doAnyway)
            => RequestRebookByPositionsV2(sessionToken, sourceStorePos_Id, destinationStorePos_Id, doAnyway, null);

        /// <summary>Moves everything on the source position onto the destination; a locked one is refused unless doAnyway.</summary>
        public void RequestRebookByPositionsV2(SessionTokenV1 sessionToken, int sourceStorePos_Id, int destinationStorePos_Id, bool doAnyway, bool? keepCarrier)
        {
            _sessions.Validate(sessionToken);
            var source = FindPosition(sourceStorePos_Id)
                         ?? throw new InvalidOperationException($"Store position {sourceStorePos_Id} not found.");
            var destination = FindPosition(destinationStorePos_Id)
                              ?? throw new InvalidOperationException($"Store position {destinationStorePos_Id} not found.");
            var packages = GetStorePositionPackagesV1(source.Id);
            if (!packages.Any())
                throw new InvalidOperationException($"Store position {source.Description} holds nothing.");

            if (IsLocked(destination) && !doAnyway)
            {
                Notify(n => n.ResponseRebook(sessionToken.SessionId, false));
                return;
            }

            MovePackages(packages, destination);
            Notify(n => n.ResponseRebook(sessionToken.SessionId, true));
        }

        private static bool IsLocked(StorePositionV1 position) => position.State.UnderlyingValue != (ushort)StorePosStateV1.Available;

        private void MovePackages(IEnumerable<StorePackageV1> packages, StorePositionV1 destination)
        {
            var storeOrder = _data.StorePackages.Where(p => p.StorePos_Id == destination.Id).Select(p => (int)p.StoreOrder).DefaultIfEmpty(0).Max();
            foreach (var package in packages.ToList())
            {
                Dto.Set(package, nameof(package.StorePos_Id), destination.Id);
                Dto.Set(package, nameof(package.StoreOrder), (ushort)++storeOrder);

                // The items of delivery units with an article of the package now stand elsewhere.
                var articleIds = package.Articles.Select(a => a.Article?.Id).ToList();
                var deliveryUnitIds = _data.DeliveryUnitPositions.Where(p => articleIds.Contains(p.Article_Id)).Select(p => p.DeliveryUnitId);
                foreach (var deliveryUnit in _data.DeliveryUnits.Where(d => deliveryUnitIds.Contains(d.DeliveryUnitId)))
                    Notify(n => n.DeliveryUnitAddedOrChanged(deliveryUnit.Id, false));
            }
        }

        #endregion

        #region Delivery units

        /// <summary>The units within the filter's loading time and action state range and of its states (no list: all states).</summary>
        public DeliveryUnitV1[] GetDeliveryUnitsV1(DeliveryUnitFilterV1 filter)
            => _data.DeliveryUnits.Where(d => filter == null ||
                                              ((!filter.MinLoadingTime.HasValue || d.LoadingTime >= filter.MinLoadingTime) &&
                                               (!filter.MaxLoadingTime.HasValue || d.LoadingTime <= filter.MaxLoadingTime) &&
                                               (!filter.MinActionState.HasValue || d.ActionState.UnderlyingValue >= filter.MinActionState) &&
                                               (!filter.MaxActionState.HasValue || d.ActionState.UnderlyingValue <= filter.MaxActionState) &&
                                               (filter.StateList == null || filter.StateList.Length == 0 || filter.StateList.Contains(d.State.UnderlyingValue))))
                                  .OrderBy(d => d.LoadingTime)
                                  .ToArray();

        public DeliveryUnitV1 GetDeliveryUnitV1(string electronicId)
            => _data.DeliveryUnits.FirstOrDefault(d => d.ElectronicId == electronicId || d.ElectronicIdExtern == electronicId);

        public DeliveryUnitV1 GetDeliveryUnitByIdV1(int deliveryUnit_Id) => FindDeliveryUnit(deliveryUnit_Id);

        public DeliveryUnitPosItemV1[] GetDeliveryUnitDetailsV1(int deliveryUnit_Id) => ItemsOf(FindDeliveryUnit(deliveryUnit_Id));

        /// <summary>The items to check; reset takes back the check of every checked item first.</summary>
        public DeliveryUnitPosItemV1[] GetDeliveryUnitForCheckV1(SessionTokenV1 sessionToken, int deliveryUnit_Id, bool reset)
        {
            _sessions.Validate(sessionToken);
            var deliveryUnit = FindDeliveryUnit(deliveryUnit_Id);
            if (reset && deliveryUnit != null)
            {
                foreach (var position in PositionsOf(deliveryUnit).Where(p => p.State.UnderlyingValue == (ushort)DeliveryUnitPosStateV1.Checked))
                    SetPositionState(position, (ushort)DeliveryUnitPosStateV1.Defined);
            }
            return ItemsOf(deliveryUnit);
        }

        public void CheckDeliveryUnitPositionV1(SessionTokenV1 sessionToken, int deliveryUnitPos_Id, bool reset)
        {
            _sessions.Validate(sessionToken);
            var position = _data.DeliveryUnitPositions.FirstOrDefault(p => p.Id == deliveryUnitPos_Id)
                           ?? throw new InvalidOperationException($"InvalidDeliveryUnitPosFaultV1: delivery unit position {deliveryUnitPos_Id} not found.");
            SetPositionState(position, (ushort)(reset ? DeliveryUnitPosStateV1.Defined : DeliveryUnitPosStateV1.Checked));
            // The server sets the unit checked by itself once its last item is checked.
            var deliveryUnit = _data.DeliveryUnits.FirstOrDefault(d => d.DeliveryUnitId == position.DeliveryUnitId);
            if (!reset && deliveryUnit != null && PositionsOf(deliveryUnit).All(p => p.State.UnderlyingValue >= (ushort)DeliveryUnitPosStateV1.Checked))
                SetChecked(deliveryUnit);
        }

        /// <summary>Checks every item; the unit no longer waits for a manual check (ManualCheck leaves its action state).</summary>
        public void SetDeliveryUnitCheckedV2(SessionTokenV1 sessionToken, int deliveryUnit_Id)
        {
            _sessions.Validate(sessionToken);
            var deliveryUnit = FindDeliveryUnit(deliveryUnit_Id)
                               ?? throw new InvalidOperationException($"InvalidDeliveryUnitFaultV1: delivery unit {deliveryUnit_Id} not found.");
            foreach (var position in PositionsOf(deliveryUnit).Where(p => p.State.UnderlyingValue < (ushort)DeliveryUnitPosStateV1.Checked))
                SetPositionState(position, (ushort)DeliveryUnitPosStateV1.Checked);
            SetChecked(deliveryUnit);
        }

        private void SetChecked(DeliveryUnitV1 deliveryUnit)
        {
            // The manual check the unit waited for is done.
            Dto.Set(deliveryUnit, nameof(deliveryUnit.ActionState),
                    new VerEnum<DeliveryUnitActionStateV1, ushort>((ushort)(deliveryUnit.ActionState.UnderlyingValue & ~(ushort)DeliveryUnitActionStateV1.ManualCheck)));
            Notify(n => n.DeliveryUnitAddedOrChanged(deliveryUnit.Id, false));
        }

        private void SetPositionState(DeliveryUnitPosV1 position, ushort state)
        {
            Dto.Set(position, nameof(position.State), new VerEnum<DeliveryUnitPosStateV1, ushort>(state));
            Notify(n => n.DeliveryUnitPosStateChanged(position.Id, state));
        }

        private IEnumerable<DeliveryUnitPosV1> PositionsOf(DeliveryUnitV1 deliveryUnit)
            => _data.DeliveryUnitPositions.Where(p => p.DeliveryUnitId == deliveryUnit.DeliveryUnitId);

        private DeliveryUnitPosItemV1[] ItemsOf(DeliveryUnitV1 deliveryUnit)
        {
            if (deliveryUnit == null)
                return new DeliveryUnitPosItemV1[0];
            return PositionsOf(deliveryUnit).OrderBy(p => p.DeliveryUnitPosId)
                                            .Select(p =>
                                            {
                                                var article = FindArticle(p.Article_Id);
                                                return new DeliveryUnitPosItemV1(p, article?.Article, article?.StorePackage.StorePos_Id ?? 0);
                                            })
                                            .ToArray();
        }

        #endregion

        #region Store commissions and transports

        /// <summary>
        /// The open store commissions (of the resource, when given), each with its open transport,
        /// then the open transports of no store commission (only when no resource is given).
        /// </summary>
        public TransportDetailV1[] GetTransportsV1(uint? resourceId)
        {
            var ofStoreCommissions = OpenStoreCommissions().Where(c => !resourceId.HasValue || c.ResourceId == resourceId)
                                                           .Select(c => Detail(c, OpenTransportOf(c)));
            var alone = resourceId.HasValue
                            ? Enumerable.Empty<TransportDetailV1>()
                            : OpenTransports().Where(t => !_data.StoreCommissions.Any(c => c.StoreCommissId == t.StoreCommissId))
                                              .Select(t => Detail(null, t));
            return ofStoreCommissions.Concat(alone).ToArray();
        }

        public TransportDetailV1[] GetTransportsByDeliveryUnitV1(int deliveryUnit_Id)
        {
            var deliveryUnit = FindDeliveryUnit(deliveryUnit_Id);
            if (deliveryUnit == null)
                return new TransportDetailV1[0];
            return OpenStoreCommissions().Where(c => c.DeliveryUnitId == deliveryUnit.DeliveryUnitId)
                                         .Select(c => Detail(c, OpenTransportOf(c)))
                                         .ToArray();
        }

        /// <summary>The open store commission of the package of the article with that scan code, with its open transport.</summary>
        public StoreCommissDetailV1 GetStoreCommissV1(string electronicId)
        {
            var found = FindArticle(electronicId);
            var storeCommiss = found == null ? null : OpenStoreCommissions().FirstOrDefault(c => c.PackageId == found.Value.StorePackage.Package.PackageId);
            return storeCommiss == null ? null : new StoreCommissDetailV1(storeCommiss, OpenTransportOf(storeCommiss));
        }

        public void ChangeTransportStateV1(int transport_Id, ushort newState)
            => SetTransportState(_data.Transports.FirstOrDefault(t => t.Id == transport_Id)
                                 ?? throw new InvalidOperationException($"InvalidTransportFaultV1: transport {transport_Id} not found."),
                                 newState);

        public void ChangeStoreCommissStateV1(int storeCommiss_Id, ushort newState)
            => SetStoreCommissState(FindStoreCommiss(storeCommiss_Id)
                                    ?? throw new InvalidOperationException($"InvalidStoreCommissFaultV1: store commission {storeCommiss_Id} not found."),
                                    newState);

        private void SetTransportState(TransportV1 transport, ushort state)
        {
            Dto.Set(transport, nameof(transport.State), new VerEnum<TransportStateV1, ushort>(state));
            Notify(n => n.TransportStateChanged(transport.Id, state));
        }

        private void SetStoreCommissState(StoreCommissV1 storeCommiss, ushort state)
        {
            Dto.Set(storeCommiss, nameof(storeCommiss.State), new VerEnum<StoreCommissStateV1, ushort>(state));
            Notify(n => n.StoreCommissStateChanged(storeCommiss.Id, state));
        }

        private TransportDetailV1 Detail(StoreCommissV1 storeCommiss, TransportV1 transport)
        {
            var package = _data.StorePackages.FirstOrDefault(p => p.Package.PackageId == (storeCommiss?.PackageId ?? transport.PackageId));
            var article = package?.Articles.OrderByDescending(a => a.IsMainArticle).FirstOrDefault()?.Article;
            return new TransportDetailV1(storeCommiss, transport, article, package?.Package);
        }

        private IEnumerable<StoreCommissV1> OpenStoreCommissions()
            => _data.StoreCommissions.Where(c => c.State.UnderlyingValue != (ushort)StoreCommissStateV1.Cancelled &&
                                                 c.State.UnderlyingValue != (ushort)StoreCommissStateV1.Ready &&
                                                 c.State.UnderlyingValue != (ushort)StoreCommissStateV1.Deleted);

        private IEnumerable<TransportV1> OpenTransports()
            => _data.Transports.Where(t => t.State.UnderlyingValue != (ushort)TransportStateV1.Cancelled &&
                                           t.State.UnderlyingValue != (ushort)TransportStateV1.Ready &&
                                           t.State.UnderlyingValue != (ushort)TransportStateV1.Deleted);

        private TransportV1 OpenTransportOf(StoreCommissV1 storeCommiss)
            => OpenTransports().FirstOrDefault(t => t.StoreCommissId == storeCommiss.StoreCommissId);

        #endregion

        #region Lookups

        private StorePositionV1 FindPosition(int id) => _data.StorePositions.FirstOrDefault(p => p.Id == id);

        private DeliveryUnitV1 FindDeliveryUnit(int id) => _data.DeliveryUnits.FirstOrDefault(d => d.Id == id);

        private StoreCommissV1 FindStoreCommiss(int id) => _data.StoreCommissions.FirstOrDefault(c => c.Id == id);

        private (ArticleV1 Article, StorePackageV1 StorePackage)? FindArticle(string electronicId)
            => FindArticle(a => a.ElectronicId == electronicId || a.ElectronicIdExtern == electronicId);

        private (ArticleV1 Article, StorePackageV1 StorePackage)? FindArticle(int id) => FindArticle(a => a.Id == id);

        private (ArticleV1 Article, StorePackageV1 StorePackage)? FindArticle(Func<ArticleV1, bool> match)
        {
            foreach (var storePackage in _data.StorePackages)
            {
                var article = storePackage.Articles.Select(a => a.Article).FirstOrDefault(a => a != null && match(a));
                if (article != null)
                    return (article, storePackage);
            }
            return null;
        }

        #endregion

        #region Not called by the client

        public void SendMobileInfoV1(SessionTokenV1 sessionToken, MobileInfoV1 mobileInfo) => throw new NotImplementedException();
        public TransportDetailV1 GetTransportDetailByStoreCommissV1(int storeCommiss_Id) => throw new NotImplementedException();
        public TransportDetailV1 GetTransportDetailByTransportV1(int transport_Id) => throw new NotImplementedException();

        #endregion
    }
}
