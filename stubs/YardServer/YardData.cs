// Part of the yard server stand-in: the yard's data, read at start from a JSON file of the contracts' own DTOs.
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using PpsData = BRATEDOR.PPS.ServiceContract.Data;
using BelravelData = BRATEDOR.BELRAVEL.ServiceContract.Data;

namespace YardServer
{
    /// <summary>
    /// Root of the data file: one part per back-end. Dates are written as "yyyy-MM-ddTHH:mm:ss".
    /// </summary>
    [DataContract]
    public sealed class YardData
    {
        [DataMember] public PpsYardData Pps { get; set; }
        [DataMember] public BelravelYardData Belravel { get; set; }

        public static YardData Load(string path)
        {
            var serializer = new DataContractJsonSerializer(typeof(YardData), new DataContractJsonSerializerSettings
            {
                DateTimeFormat = new DateTimeFormat("yyyy-MM-ddTHH:mm:ss")
            });
            using var stream = File.OpenRead(path);
            var data = (YardData)serializer.ReadObject(stream);
            data.Pps = (data.Pps ?? new PpsYardData()).Normalized();
            data.Belravel = (data.Belravel ?? new BelravelYardData()).Normalized();
            return data;
        }
    }

    [DataContract]
    public sealed class PpsYardData
    {
        [DataMember] public PpsData.FeatureLevels FeatureLevels { get; set; }
        [DataMember] public PpsUser[] Users { get; set; }
        [DataMember] public PpsElementState[] ElementStates { get; set; }
        /// <summary>The stores (Lagerplatzgruppen); a position's StoreId is the Id of its store.</summary>
        [DataMember] public PpsData.LagerplatzGruppeV5[] Stores { get; set; }
        [DataMember] public PpsPosition[] Positions { get; set; }
        /// <summary>Packages without their Elements: an element names its package by PackageId.</summary>
        [DataMember] public PpsData.PackageV5[] Packages { get; set; }
        [DataMember] public PpsElement[] Elements { get; set; }
        [DataMember] public PpsDelivery[] Deliveries { get; set; }

        public PpsYardData Normalized()
        {
            Users = Users ?? new PpsUser[0];
            ElementStates = ElementStates ?? new PpsElementState[0];
            Stores = Stores ?? new PpsData.LagerplatzGruppeV5[0];
            Positions = Positions ?? new PpsPosition[0];
            Packages = Packages ?? new PpsData.PackageV5[0];
            Elements = Elements ?? new PpsElement[0];
            Deliveries = Deliveries ?? new PpsDelivery[0];
            foreach (var package in Packages)
                package.TextForMarkList = package.TextForMarkList ?? new string[0];
            return this;
        }
    }

    /// <summary>A PPS user; he logs in with the user's Nachname, as the session token names him.</summary>
    [DataContract]
    public sealed class PpsUser
    {
        [DataMember] public string Password { get; set; }
        [DataMember] public PpsData.BenutzerV1 User { get; set; }
    }

    /// <summary>
    /// An element state as the PPS database holds it: the colour as a Delphi colour number, the State
    /// as the number of ElementStateV4.
    /// </summary>
    [DataContract]
    public sealed class PpsElementState
    {
        [DataMember] public int Id { get; set; }
        [DataMember] public int ColorInt { get; set; }
        [DataMember] public string Description { get; set; }
        [DataMember] public string DescriptionShort { get; set; }
        [DataMember] public int State { get; set; }
    }

    [DataContract]
    public sealed class PpsPosition
    {
        [DataMember] public string ElectronicId { get; set; }
        [DataMember] public PpsData.LagerplatzV5 Position { get; set; }
    }

    /// <summary>
    /// An element (article) with its scan code. Its store position follows its package; an element of
    /// no package (PackageId 0) keeps the StockpositionId it has.
    /// </summary>
    [DataContract]
    public sealed class PpsElement
    {
        [DataMember] public string ElectronicId { get; set; }
        [DataMember] public PpsData.ElementV5 Element { get; set; }
    }

    /// <summary>A delivery (LDispo); its elements name it by DispoId.</summary>
    [DataContract]
    public sealed class PpsDelivery
    {
        [DataMember] public string ElectronicId { get; set; }
        [DataMember] public PpsData.LDispoV5 Delivery { get; set; }
    }

    [DataContract]
    public sealed class BelravelYardData
    {
        [DataMember] public BelravelData.FeatureLevels FeatureLevels { get; set; }
        [DataMember] public BelravelData.FunctionsVisibility FunctionsVisibility { get; set; }
        [DataMember] public BelravelUser[] Users { get; set; }
        [DataMember] public BelravelData.StoreV1[] Stores { get; set; }
        [DataMember] public BelravelData.StorePositionV1[] StorePositions { get; set; }
        /// <summary>Every package with its position (StorePos_Id) and its articles.</summary>
        [DataMember] public BelravelData.StorePackageV1[] StorePackages { get; set; }
        [DataMember] public BelravelData.DeliveryUnitV1[] DeliveryUnits { get; set; }
        /// <summary>The delivery units' items; each names its unit by DeliveryUnitId and its article by Article_Id.</summary>
        [DataMember] public BelravelData.DeliveryUnitPosV1[] DeliveryUnitPositions { get; set; }
        [DataMember] public BelravelData.StorageResourceV1[] StorageResources { get; set; }
        [DataMember] public BelravelData.StoreCommissV1[] StoreCommissions { get; set; }
        /// <summary>Transports; each names its store commission by StoreCommissId.</summary>
        [DataMember] public BelravelData.TransportV1[] Transports { get; set; }

        public BelravelYardData Normalized()
        {
            Users = Users ?? new BelravelUser[0];
            Stores = Stores ?? new BelravelData.StoreV1[0];
            StorePositions = StorePositions ?? new BelravelData.StorePositionV1[0];
            StorePackages = StorePackages ?? new BelravelData.StorePackageV1[0];
            DeliveryUnits = DeliveryUnits ?? new BelravelData.DeliveryUnitV1[0];
            DeliveryUnitPositions = DeliveryUnitPositions ?? new BelravelData.DeliveryUnitPosV1[0];
            StorageResources = StorageResources ?? new BelravelData.StorageResourceV1[0];
            StoreCommissions = StoreCommissions ?? new BelravelData.StoreCommissV1[0];
            Transports = Transports ?? new BelravelData.TransportV1[0];
            foreach (var storePackage in StorePackages.Where(p => p.Articles == null))
                Dto.Set(storePackage, nameof(storePackage.Articles), new BelravelData.ArticleAssignV1[0]);
            return this;
        }
    }

    [DataContract]
    public sealed class BelravelUser
    {
        [DataMember] public uint UserId { get; set; }
        [DataMember] public string UserName { get; set; }
        [DataMember] public string Password { get; set; }
    }

    /// <summary>
    /// The BELRAVEL DTOs only have private setters (the serializer and their constructors write
    /// them); the stand-in changes its data through this.
    /// </summary>
    public static class Dto
    {
        public static void Set(object dto, string propertyName, object value)
            => dto.GetType().GetProperty(propertyName).SetValue(dto, value);
    }
}
