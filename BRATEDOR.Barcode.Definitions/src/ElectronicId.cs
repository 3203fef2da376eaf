using System;

namespace BRATEDOR.Barcode.Definitions
{
    /// <summary>
    /// Defintion und Parsing von elektronischen Kennungen (i.d.R als Barcode implementiert).
    /// </summary>
    public static class ElectronicId
    {
        /// <summary>
        /// Art/Type der elektronischen Kennung.
        /// </summary>
        public enum Type
        {
            /// <summary>
            /// Lagerplatzkennung ('100~&lt;StorageName&gt;~&lt;PositionName&gt;')
            /// </summary>
            StoragePositionKey = 100,

            /// <summary>
            /// Artikelkennung.
            /// </summary>
            ArticleCode = 101,

            /// <summary>
            /// Lagerkistenkennung ('102~&lt;StoragePackageCode&gt;')
            /// </summary>
            StoragePackageCode = 102,

            /// <summary>
            /// Trägerkennung ('103~&lt;UniqueCarrierName&gt;')
            /// </summary>
            CarrierStoragePositionCode = 103,

            /// <summary>
            /// Kurzwert des Artikelcodes ('104~&lt;ArticId&gt;'), ersetzt zukünftig durch modifizierte ArticleCode
            /// </summary>
            [Obsolete]
            ArticleShort = 104,

            /// <summary>
            /// kurzwert des Trägercodes ('105~&lt;trägercode&gt;'), ersetzt zukünftig durch modifizierte CarrierStoragePositionCode
            /// </summary>
            [Obsolete]
            CarrierStorePosShort = 105,

            /// <summary>
            /// Kurzwert der kleinsten Einheit des Artikelcodes ('106~&lt;ArticleId&gt;~&lt;SerialNumber&gt;'), ersetzt zukünftig durch modifizierte ArticleCode
            /// </summary>
            [Obsolete]
            ArticleShort2 = 106,

            /// <summary>
            /// Packbericht ('107~&lt;PackingSlipCode&gt;')
            /// </summary>
            PackingSlipCode = 107,

            /// <summary>
            /// Verpackungseinheit ('108~&lt;DeliveryUnitCode&gt;')
            /// </summary>
            DeliveryUnitCode = 108,

            /// <summary>
            /// Produktionsauftrag ('200~&lt;ProdOrderCode&gt;')
            /// </summary>
            ProdOrderCode = 200,

            /// <summary>
            /// Produktionstransporteinheit ('201~&lt;ProdOrderCode&gt;~&lt;TrspUnitName&gt;') - ID für Produktionswaggon/etc...
            /// </summary>
            TrspUnitKey = 201,

            /// <summary>
            /// Produkt ('202~&lt;ProdOrderCode&gt;~&lt;ProductName&gt;')
            /// </summary>
            ProductKey = 202,

            /// <summary>
            /// Produkt-Teil ('203~&lt;ProdOrderCode&gt;~&lt;ProductName&gt;~&lt;PartNumber&gt;')
            /// </summary>
            ProductPartKey = 203,

            /// <summary>
            /// Kennung des Sammelthekeneintrags ('222~&lt;L2CommissId&gt;~&lt;L2ElementName&gt;') - ersetzt zukünftig durch ProductKey
            /// </summary>
            [Obsolete]
            L2ElementName = 222,

            /// <summary>
            /// Kennung des Sammelthekeneintrags ('223~&lt;L2CommissId&gt;~&lt;L2ElementName&gt;~&lt;L2SlabId&gt;') - ersetzt zukünftig durch ProductPartKey
            /// </summary>
            [Obsolete]
            L2SlabElmName = 223,

            /// <summary>
            /// Produktionseinheit ('250~&lt;ProdUnitCode&gt;')
            /// </summary>
            ProdUnitCode = 250,

            /// <summary>
            /// Produktionsstationskennung ('300~&lt;ProdStationCode&gt;')
            /// </summary>
            ProdStationCode = 300,

            /// <summary>
            /// Produktionskistenkennung ('301~&lt;ProdPalletCode&gt;')
            /// </summary>
            ProdPalletCode = 301,

            /// <summary>
            /// Verpackungseinheit ('401~&lt;PpsDeliveryUnitId&gt;') - kurzform für DeliveryUnit
            /// </summary>
            [Obsolete]
            PpsDeliveryUnit = 401,

            /// <summary>
            /// Externer (konventioneller) Code, der keiner der obigen Kennungen entspricht.
            /// </summary>
            ExternCode = 900
        }

        /// <summary>
        /// Teil-String-Länge des Präfixes.
        /// </summary>
        private const int PrefixLength = 4;

        /// <summary>
        /// Präfixe der verschiedenen elektronischen Kennungen.
        /// </summary>
        private const string StoragePositionKeyPref = "100~";
        /// <summary>
        /// Every prefix is three digits plus '~', which matches PrefixLength = 4. The digit part
        /// mirrors the numeric value of the matching Type member.
        /// </summary>
        private const string ArticleCodePref = "101~";
        private const string StoragePackageCodePref = "102~";
        private const string CarrierStorePosCodePref = "103~";
        private const string ArticleShortPref = "104~"; // No longer use alternate article codes - use ArticleCode instead
        private const string CarrierStorePosShortPref = "105~"; // No longer use alternate carrier codes - use CarrierStorePosCode instead
        private const string ArticleShort2Pref = "106~"; // No longer use alternate article codes - use ArticleCode instead
        private const string PackingSlipCodePref = "107~";
        private const string DeliveryUnitCodePref = "108~";
        private const string ProdOrderCodePref = "200~";
        private const string TrspUnitKeyPref = "201~";
        private const string ProductKeyPref = "202~";
        private const string ProductPartKeyPref = "203~";
        private const string L2ElementNamePref = "222~"; // No longer distinguish between element number and name - use ProductKeyPref instead
        private const string L2SlabElmNamePref = "223~"; // No longer distinguish between element number and name - use ProductPartKeyPref instead
        private const string ProdUnitCodePref = "250~";
        private const string ProdStationCodePref = "300~";
        private const string ProdPalletCodePref = "301~";
        private const string PpsDeliveryUnitPref = "401~"; // No longer distinguish between products - use standard delivery unit instead
        #region Ermittel die Art einer elektronischen Kennung
        /// <summary>
        /// Ermittel den Typ/Art der elektronischen Kennung.
        /// </summary>
        /// <param name="electronicId">Elektronische Kennung</param>
        /// <returns>Typ</returns>
        public static Type GetTypeOfElectronicId(string electronicId)
        {
            // Null, empty, whitespace-only and strings shorter than the prefix are all classed as
            // external codes rather than rejected, so TryParse reports success for them.
            if (string.IsNullOrWhiteSpace(electronicId) || electronicId.Length < PrefixLength)
                return Type.ExternCode;
            else
            {
                // The prefix is the first four characters including the '~', so "100" alone or
                // "1000..." never matches. Every prefix constant must stay exactly PrefixLength
                // characters long, or it can never be matched here.
                string Prefix = electronicId.Substring(0, PrefixLength);
                switch (Prefix)
                {
                    case StoragePositionKeyPref:
                        return Type.StoragePositionKey;
                    case ArticleCodePref:
                        return Type.ArticleCode;
                    case StoragePackageCodePref:
                        return Type.StoragePackageCode;
                    case CarrierStorePosCodePref:
                        return Type.CarrierStoragePositionCode;
                    case ArticleShortPref:
                        return Type.ArticleShort;
                    case CarrierStorePosShortPref:
                        return Type.CarrierStorePosShort;
                    case ArticleShort2Pref:
                        return Type.ArticleShort2;
                    case PackingSlipCodePref:
                        return Type.PackingSlipCode;
                    case DeliveryUnitCodePref:
                        return Type.DeliveryUnitCode;
                    case ProdOrderCodePref:
                        return Type.ProdOrderCode;
                    case TrspUnitKeyPref:
                        return Type.TrspUnitKey;
                    case ProductKeyPref:
                        return Type.ProductKey;
                    case L2ElementNamePref:
                        return Type.L2ElementName;
                    case ProductPartKeyPref:
                        return Type.ProductPartKey;
                    case L2SlabElmNamePref:
                        return Type.L2SlabElmName;
                    case ProdUnitCodePref:
                        return Type.ProdUnitCode;
                    case ProdStationCodePref:
                        return Type.ProdStationCode;
                    case ProdPalletCodePref:
                        return Type.ProdPalletCode;
                    case PpsDeliveryUnitPref:
                        return Type.PpsDeliveryUnit;
                }
            }
            // Any four-character start that matches no known prefix, for example "999~" or a plain
            // EAN, ends up as an external code.
            return Type.ExternCode;
        }

        /// <summary>
        /// Parsen einer elektronischen Kennung. Bei Fehlschlag wird ein normaler (konventioneller) Code erkannt.
        /// </summary>
        /// <param name="electronicId">Elektronische Kennung</param>
        /// <param name="type">Typ der elektronischen Kennung.</param>
        /// <returns>Erfolg</returns>
        public static bool TryParse(string electronicId, out Type type)
        {
            // An unknown or empty input becomes ExternCode and counts as a successful parse. Only
            // a recognised prefix with a malformed body returns false.
            type = GetTypeOfElectronicId(electronicId);
            switch (type)
            {
                // The out values in the cases below are thrown away. Only the shape check of each
                // specific parser matters here.
                case Type.StoragePositionKey:
                    string StorageName;
                    string PositionName;
                    return TryParseStoragePositionKey(electronicId, out StorageName, out PositionName);
                case Type.ArticleCode:
                    string ArticleCode;
                    return TryParseArticleCode(electronicId, out ArticleCode);
                case Type.StoragePackageCode:
                    string StoragePackageCode;
                    return TryParseStoragePackageCode(electronicId, out StoragePackageCode);
                case Type.CarrierStoragePositionCode:
                    string CarrierStoragePositionCode;
                    return TryParseCarrierStoragePositionCode(electronicId, out CarrierStoragePositionCode);
                case Type.ArticleShort:
                    string ArticleShort;
                    return TryParseArticleShort(electronicId, out ArticleShort);
                case Type.CarrierStorePosShort:
                    string CarrierStorePosCode;
                    return TryParseCarrierStorePosShort(electronicId, out CarrierStorePosCode);
                case Type.ArticleShort2:
                    string ArticleShort2_2;
                    string ArticleShort2_1;
                    return TryParseArticleShort2(electronicId, out ArticleShort2_2, out ArticleShort2_1);
                case Type.PackingSlipCode:
                    string PackingSlipCode;
                    return TryParsePackingSlipCode(electronicId, out PackingSlipCode);
                case Type.DeliveryUnitCode:
                    string DeliveryUnitCode;
                    return TryParseDeliveryUnitCode(electronicId, out DeliveryUnitCode);
                case Type.ProdOrderCode:
                    string ProdOrderCode;
                    return TryParseProdOrderCode(electronicId, out ProdOrderCode);
                case Type.TrspUnitKey:
                    string ProdOrderCode1;
                    string TrspUnitName;
                    string Suffix;
                    return TryParseTrspUnitKey(electronicId, out ProdOrderCode1, out TrspUnitName, out Suffix);
                case Type.ProductKey:
                    string ProductName;
                    string ProdOrderCode2;
                    return TryParseProductKey(electronicId, out ProductName, out ProdOrderCode2);
                case Type.L2ElementName:
                    string L2CommissId;
                    string L2ElementName;
                    return TryParseL2ElementName(electronicId, out L2CommissId, out L2ElementName);
                case Type.ProductPartKey:
                    string ProductName1;
                    string PartNumber;
                    string ProdOrderCode3;
                    return TryParseProductPartKey(electronicId, out ProductName1, out PartNumber, out ProdOrderCode3);
                case Type.L2SlabElmName:
                    string L2CommissId1;
                    string L2ElementName1;
                    uint L2SlabId;
                    return TryParseL2SlabElmName(electronicId, out L2CommissId1, out L2ElementName1, out L2SlabId);
                case Type.ProdUnitCode:
                    string ProdUnitCode;
                    return TryParseProdUnitCode(electronicId, out ProdUnitCode);
                case Type.ProdStationCode:
                    string ProdStationCode;
                    return TryParseProdStationCode(electronicId, out ProdStationCode);
                case Type.ProdPalletCode:
                    string ProdPalletCode;
                    return TryParseProdPalletCode(electronicId, out ProdPalletCode);
                case Type.PpsDeliveryUnit:
                    string DeliveryUnitId;
                    return TryParsePpsDeliveryUnit(electronicId, out DeliveryUnitId);
                // External codes have no internal structure to check, so they always pass.
                case Type.ExternCode:
                    return true;
                // This is reached only if a Type member is added without a case above. It throws
                // instead of returning false, so a missing case shows up at once.
                default:
                    throw new ArgumentException($"Type {type} not implemented in {nameof(TryParse)}!");
            }
        }

        #endregion // Ermittel die Art einer elektronischen Kennung

        #region Lagerplatzkennung

        /// <summary>
        /// Erzeuge die Lagerplatzkennung anhand des Lagerplatznamens und des eindeutigen Lagernamens.
        /// </summary>
        /// <param name="storageName">Eindeutiger Lagername</param>
        /// <param name="positionName">Lagerplatz</param>
        /// <returns>Lagerplatzkennung</returns>
        public static string GetForStoragePositionKey(string storageName, string positionName)
        {
            // Neither name may contain '~'. Otherwise the code splits into more than two parts and
            // TryParseStoragePositionKey rejects it. Example: ("L1", "A-03") gives "100~L1~A-03".
            return StoragePositionKeyPref + storageName + "~" + positionName;
        }

        /// <summary>
        /// Parse die Lagerplatzkennung.
        /// </summary>
        /// <param name="electronicId">Lagerplatzkennung</param>
        /// <param name="storageName">Eindeutiger Lagername</param>
        /// <param name="positionName">Lagerplatz</param>
        /// <returns>Erfolg</returns>
        public static bool TryParseStoragePositionKey(string electronicId, out string storageName, out string positionName)
        {
            try
            {
                if (GetTypeOfElectronicId(electronicId) == Type.StoragePositionKey)
                {
                    // Everything after the prefix must split into exactly two parts. Empty parts
                    // are accepted here, so "100~L1~" yields storage "L1" and an empty position.
                    string[] Elms = electronicId.Substring(PrefixLength).Split('~');
                    if (Elms.Length == 2)
                    {
                        storageName = Elms[0];
                        positionName = Elms[1];
                        return true;
                    }
                }
            }
            catch { } // Fehlerhaftes Parsen keine Bedeutung
            // Failure always leaves the outputs as empty strings, never null. Callers may use them
            // without a null check.
            storageName = "";
            positionName = "";
            return false;
        }

        /// <summary>
        /// Prüfen, ob die elektronische Kennung einen Lagerplatz referenziert, unabhängig davon,
        /// welches Format verwendet wird.
        /// </summary>
        /// <param name="electronicId">elektronische Kennung</param>
        /// <returns>ja/nein</returns>
        public static bool IsStoragePosition(string electronicId)
        {
            return IsStoragePosition(GetTypeOfElectronicId(electronicId));
        }

        /// <summary>
        /// Prüfen, ob der Typ der elektronischen Kennung einen Lagerplatz referenziert.
        /// </summary>
        /// <param name="type">Typ</param>
        /// <returns>ja/nein</returns>
        public static bool IsStoragePosition(Type type)
        {
            switch (type)
            {
                // The carrier codes count as storage positions too, including the obsolete short
                // form, so scanners accept either code for a position.
                case Type.StoragePositionKey:
                case Type.CarrierStoragePositionCode:
                case Type.CarrierStorePosShort:
                    return true;
            }
            return false;
        }

        #endregion // LPKey

        #region Lagerkiste

        /// <summary>
        /// Erzeuge die Lagerkistenkennung.
        /// </summary>
        /// <param name="storagePackageCode"></param>
        /// <returns></returns>
        public static string GetFromStoragePackageCode(string storagePackageCode)
        {
            // Value is appended unchanged. A null argument gives just the bare prefix, and that
            // fails TryParseStoragePackageCode.
            return StoragePackageCodePref + storagePackageCode;
        }

        /// <summary>
        /// Lagerkistenkennung parsen.
        /// </summary>
        /// <param name="electronicId">Kennung</param>
        /// <param name="storagePackageCode">Kistencode</param>
        /// <returns>Erfolg</returns>
        public static bool TryParseStoragePackageCode(string electronicId, out string storagePackageCode)
        {
            return TryParseOneString(electronicId, Type.StoragePackageCode, out storagePackageCode);
        }


        #endregion // Kiste

        #region Artikel

        /// <summary>
        /// Erzeuge den Artikelcode.
        /// </summary>
        /// <param name="articleCode"></param>
        /// <returns></returns>
        public static string GetFromArticleCode(string articleCode)
        {
            // Value is appended unchanged. It may contain '~', because the single-value parser
            // does not split.
            return ArticleCodePref + articleCode;
        }

        /// <summary>
        /// Artikelcode parsen.
        /// </summary>
        /// <param name="electronicId">Kennung</param>
        /// <param name="articleCodes">Artikelcode</param>
        /// <returns>Erfolg</returns>
        public static bool TryParseArticleCode(string electronicId, out string articleCodes)
        {
            return TryParseOneString(electronicId, Type.ArticleCode, out articleCodes);
        }

        /// <summary>
        /// Erzeuge die Kurzkennung.
        /// </summary>
        /// <param name="articleId">Artikelnummer</param>
        /// <returns>Kurzwert</returns>
        [Obsolete("No longer use alternate article codes - use GetFromArticleCode instead")]
        public static string GetFromArticleShort(string articleId)
        {
            return ArticleShortPref + articleId;
        }

        /// <summary>
        /// Kurzkennung parsen.
        /// </summary>
        /// <param name="electronicId">Kennung</param>
        /// <param name="articleId">Artikelnummer/Artikel-ID</param>
        /// <returns>Erfolg</returns>
        [Obsolete("No longer use alternate article codes - use TryParseArticleCode instead")]
        public static bool TryParseArticleShort(string electronicId, out string articleId)
        {
            return TryParseOneString(electronicId, Type.ArticleShort, out articleId);
        }

        /// <summary>
        /// Erzeuge die zweiteilie Kurzkennung.
        /// </summary>
        /// <param name="articleId">ArtikelID/Nummer</param>
        /// <param name="serialNumber">Serail oder Chargennummer</param>
        /// <returns></returns>
        [Obsolete("No longer use alternate article codes - use GetFromArticleCode instead")]
        public static string GetFromArticleShort2(string articleId, string serialNumber)
        {
            return ArticleShort2Pref + articleId + "~" + serialNumber;
        }

        /// <summary>
        /// Parse der zweiteiligen Kurzkennung.
        /// </summary>
        /// <param name="electronicId">Kennung</param>
        /// <param name="articleId">ArtikelID/Nummer</param>
        /// <param name="serialNumber">Serail oder Chargennummer</param>
        /// <returns>Erfolg</returns>
        [Obsolete("No longer use alternate article codes - use TryParseArticleCode instead")]
        public static bool TryParseArticleShort2(string electronicId, out string articleId, out string serialNumber)
        {
            try
            {
                if (GetTypeOfElectronicId(electronicId) == ElectronicId.Type.ArticleShort2)
                {
                    string RestStr = electronicId.Substring(PrefixLength);
                    // The split is at the last '~'. The article id may contain '~' but the serial
                    // number may not. Example: "106~A~B~7" gives article "A~B" and serial "7".
                    int PosSeparator = RestStr.LastIndexOf('~');
                    // A code without any '~' after the prefix fails. An empty article id or serial
                    // is still accepted, for example "106~~7".
                    if (PosSeparator >= 0)
                    {
                        articleId = RestStr.Substring(0, PosSeparator);
                        serialNumber = RestStr.Substring(PosSeparator + 1);
                        return true;
                    }
                }
            }
            catch { } // Fehlerhaftes Parsen keine Bedeutung

            // Only failure paths reach this. A null input throws in Substring and ends up here
            // through the catch.
            articleId = "";
            serialNumber = "";
            return false;
        }

        /// <summary>
        /// Prüft ob die elektronische Kennung auch eine interne Artikelkennung ist.
        /// </summary>
        /// <param name="electronicId">elektronische Kennung</param>
        /// <returns>ja/nein</returns>
        public static bool IsInternArticle(string electronicId)
        {
            return IsInternArticle(GetTypeOfElectronicId(electronicId));
        }

        /// <summary>
        /// Prüft ob der Typ der elektronischen Kennung auch eine interne Artikelkennung ist.
        /// </summary>
        /// <param name="type">Typ</param>
        /// <returns>ja/nein</returns>
        public static bool IsInternArticle(Type type)
        {
            switch (type)
            {
                // This deliberately covers more than article codes. Carrier, production order,
                // transport unit, product and part codes also count as intern article identifiers,
                // and the obsolete short forms are still included so older labels keep working.
                case Type.ArticleCode:
                case Type.CarrierStoragePositionCode:
                case Type.CarrierStorePosShort:
                case Type.ArticleShort:
                case Type.ArticleShort2:
                case Type.ProdOrderCode:
                case Type.TrspUnitKey:
                case Type.ProductKey:
                case Type.ProductPartKey:
                    return true;
            }
            return false;
        }

        #endregion // Artikel

        #region Trägerlager
        /// <summary>
        /// Erzeuge die Trägerkennung.
        /// </summary>
        /// <param name="carrierStoragePositionCode"></param>
        /// <returns></returns>
        public static string GetFromCarrierStoragePositionCode(string carrierStoragePositionCode)
        {
            return CarrierStorePosCodePref + carrierStoragePositionCode;
        }

        /// <summary>
        /// Trägerkennung parsen.
        /// </summary>
        /// <param name="electronicId">Kennung</param>
        /// <param name="carrierStoragePositionCode">Trägercode</param>
        /// <returns>Erfolg</returns>
        public static bool TryParseCarrierStoragePositionCode(string electronicId, out string carrierStoragePositionCode)
        {
            return TryParseOneString(electronicId, Type.CarrierStoragePositionCode, out carrierStoragePositionCode);
        }

        /// <summary>
        /// Erzeuge die Kurzkennung.
        /// </summary>
        /// <param name="articleId">Artikelnummer</param>
        /// <returns>Kurzwert</returns>
        [Obsolete("No longer use alternate carrierstorepos codes - use GetFromCarrierStorePosCode instead")]
        public static string GetFromCarrierStorePosShort(string articleId)
        {
            return CarrierStorePosShortPref + articleId;
        }

        /// <summary>
        /// Kurzkennung parsen.
        /// </summary>
        /// <param name="electronicId">Kennung</param>
        /// <param name="articleId">Artikelnummer/Artikel-ID</param>
        /// <returns>Erfolg</returns>
        [Obsolete("No longer use alternate carrierstorepos codes - use TryParseCarrierStorePosCode instead")]
        public static bool TryParseCarrierStorePosShort(string electronicId, out string articleId)
        {
            return TryParseOneString(electronicId, Type.CarrierStorePosShort, out articleId);
        }

        /// <summary>
        /// Prüfen, ob die elektronische Kennung einen Trägerlagerplatz referenziert, unabhängig davon,
        /// welches Format verwendet wird.
        /// </summary>
        /// <param name="electronicId">elektronische Kennung</param>
        /// <returns>ja/nein</returns>
        public static bool IsCarrierStoragePosition(string electronicId)
        {
            return IsCarrierStoragePosition(GetTypeOfElectronicId(electronicId));
        }

        /// <summary>
        /// Prüfen, ob der Typ der elektronischen Kennung einen Trägerlagerplatz referenziert.
        /// </summary>
        /// <param name="type">Typ</param>
        /// <returns>ja/nein</returns>
        public static bool IsCarrierStoragePosition(Type type)
        {
            switch (type)
            {
                // Only the carrier forms belong here. A plain StoragePositionKey is a storage
                // position but not a carrier position.
                case Type.CarrierStoragePositionCode:
                case Type.CarrierStorePosShort:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Prüfen, ob die elektronische Kennung einen Trägerler Artikel oder einen Trägerlagerplatz 
        /// - referenziert, unabhängig davon welches Format verwendet wird.
        /// </summary>
        /// <param name="electronicId">elektronische Kennung</param>
        /// <returns>ja/nein</returns>
        public static bool IsCarrierArticleOrPosition(string electronicId)
        {
            return IsCarrierArticleOrPosition(GetTypeOfElectronicId(electronicId));
        }

        /// <summary>
        /// Prüfen, ob der Typ der elektronischen Kennung einen Trägerler Artikel oder einen Trägerlagerplatz referenziert.
        /// </summary>
        /// <param name="type">Typ</param>
        /// <returns>ja/nein</returns>
        public static bool IsCarrierArticleOrPosition(Type type)
        {
            switch (type)
            {
                // This is a union of the carrier position types and all article types, without the
                // production types that IsInternArticle also includes.
                case Type.ArticleCode:
                case Type.CarrierStoragePositionCode:
                case Type.CarrierStorePosShort:
                case Type.ArticleShort:
                case Type.ArticleShort2:
                    return true;
            }
            return false;
        }

        #endregion // Trägerlager

         #region Packbericht

        /// <summary>
        /// Erzeuge die Packberichtkennung.
        /// </summary>
        /// <param name="packingSlipCode">Packberichtkennung</param>
        /// <returns></returns>
        public static string GetFromPackingSlipCode(string packingSlipCode)
        {
            return PackingSlipCodePref + packingSlipCode;
        }

        /// <summary>
        /// Packberichtkennung parsen.
        /// </summary>
        /// <param name="electronicId">Kennung</param>
        /// <param name="packingSlipCode">Packberichtkennung</param>
        /// <returns>Erfolg</returns>
        public static bool TryParsePackingSlipCode(string electronicId, out string packingSlipCode)
        {
            return TryParseOneString(electronicId, Type.PackingSlipCode, out packingSlipCode);
        }

        #endregion // Packbericht

        #region Auslieferungseinheit

        /// <summary>
        /// Erzeuge die Auslieferungseinheitkennung.
        /// </summary>
        /// <param name="deliveryUnitCode">Auslieferungseinheitkennung</param>
        /// <returns></returns>
        public static string GetFromDeliveryUnitCode(string deliveryUnitCode)
        {
            return DeliveryUnitCodePref + deliveryUnitCode;
        }

        /// <summary>
        /// Auslieferungseinheitkennung parsen.
        /// </summary>
        /// <param name="electronicId">Kennung</param>
        /// <param name="deliveryUnitCode">Auslieferungseinheitkennung</param>
        /// <returns>Erfolg</returns>
        public static bool TryParseDeliveryUnitCode(string electronicId, out string deliveryUnitCode)
        {
            return TryParseOneString(electronicId, Type.DeliveryUnitCode, out deliveryUnitCode);
        }

        #endregion // Auslieferungseinheit

        #region Produktionsauftrag

        /// <summary>
        /// Erzeuge die Produktionsauftragkennung.
        /// </summary>
        /// <param name="prodOrderCode">Produktionsauftragkennung</param>
        /// <returns></returns>
        public static string GetFromProdOrderCode(string prodOrderCode)
        {
            return ProdOrderCodePref + prodOrderCode;
        }

        /// <summary>
        /// Produktionsaufragkennung parsen.
        /// </summary>
        /// <param name="electronicId">Kennung</param>
        /// <param name="prodOrderCode">Produktionsaufragkennung</param>
        /// <returns>Erfolg</returns>
        public static bool TryParseProdOrderCode(string electronicId, out string prodOrderCode)
        {
            return TryParseOneString(electronicId, Type.ProdOrderCode, out prodOrderCode);
        }

        #endregion // Produktionsauftrag

        #region Produktionstransporteinheit

        /// <summary>
        /// Erzeuge die Produktionsaufragkennung.
        /// </summary>
        /// <param name="prodOrderCode">Produktionsaufragkennung</param>
        /// <param name="trspUnitName">Name der Transporteinheit</param>
        /// <returns></returns>
        public static string GetFromTrspUnitKey(string prodOrderCode, string trspUnitName)
        {
            // Delegates with a null suffix, so the result has only two parts after the prefix.
            return GetFromTrspUnitKey(prodOrderCode, trspUnitName, null);
        }

        /// <summary>
        /// Erzeuge die Produktionsaufragkennung.
        /// </summary>
        /// <param name="prodOrderCode">Produktionsaufragkennung</param>
        /// <param name="trspUnitName">Name der Transporteinheit</param>
        /// <param name="suffix">Suffix</param>
        /// <returns></returns>
        public static string GetFromTrspUnitKey(string prodOrderCode, string trspUnitName, string suffix)
        {
            // Neither prodOrderCode nor trspUnitName may contain '~', or the parser sees too many
            // parts. Example: ("P1", "W3") gives "201~P1~W3".
            string Result = TrspUnitKeyPref + prodOrderCode + "~" + trspUnitName;
            // A null or empty suffix is left out completely, without a trailing '~'. Example:
            // ("P1", "W3", "x") gives "201~P1~W3~x".
            if (!string.IsNullOrEmpty(suffix))
                Result += "~" + suffix;
            return Result;
        }

        /// <summary>
        /// Produktionsaufragkennung parsen.
        /// </summary>
        /// <param name="electronicId">Kennung</param>
        /// <param name="prodOrderCode">Produktionsaufragkennung</param>
        /// <param name="trspUnitName">Name der Transporteinheit</param>
        /// <param name="suffix">Suffix</param>
        /// <returns>Erfolg</returns>
        public static bool TryParseTrspUnitKey(string electronicId, out string prodOrderCode, out string trspUnitName, out string suffix)
        {
            try
            {
                if (GetTypeOfElectronicId(electronicId) == Type.TrspUnitKey)
                {
                    string[] FindGroupCode = electronicId.Substring(PrefixLength).Split('~');
                    // The suffix is optional, so both two and three parts are valid. The order
                    // code and unit name must not be blank, but the suffix may be, so "201~P1~W3~"
                    // parses with an empty suffix.
                    if ((FindGroupCode.Length == 2 || FindGroupCode.Length == 3) && !string.IsNullOrWhiteSpace(FindGroupCode[0]) && !string.IsNullOrWhiteSpace(FindGroupCode[1]))
                    {
                        prodOrderCode = FindGroupCode[0];
                        trspUnitName = FindGroupCode[1];
                        // With only two parts the suffix comes back as an empty string, not null,
                        // which matches what the generator omits.
                        suffix = FindGroupCode.Length == 3 ? FindGroupCode[2] : "";
                        return true;
                    }
                }
            }
            catch { } // Fehlerhaftes Parsen keine Bedeutung
            prodOrderCode = "";
            trspUnitName = "";
            suffix = "";
            return false;
        }

        #endregion // Produktionstransporteinheit

        #region Produkt

        /// <summary>
        /// Erzeuge die Produktkennung.
        /// </summary>
        /// <param name="prodOrderCode">Produktionsaufragkennung</param>
        /// <param name="productName">Produktname</param>
        /// <returns></returns>
        public static string GetFromProductKey(string prodOrderCode, string productName)
        {
            // prodOrderCode comes first and productName second. Note that TryParseProductKey
            // returns its out parameters in that same order. Neither part may contain '~'.
            return ProductKeyPref + prodOrderCode + "~" + productName;
        }

        /// <summary>
        /// Produktkennung parsen.
        /// </summary>
        /// <param name="electronicId">Kennung</param>
        /// <param name="prodOrderCode">Produktionsaufragkennung</param>
        /// <param name="productName">Produktname</param>
        /// <returns>Erfolg</returns>
        public static bool TryParseProductKey(string electronicId, out string prodOrderCode, out string productName)
        {
            try
            {
                if (GetTypeOfElectronicId(electronicId) == Type.ProductKey)
                {
                    string[] elms = electronicId.Substring(PrefixLength).Split('~');
                    // A product key needs exactly two parts, and neither may be blank. This
                    // differs from the storage position key, which allows empty parts.
                    if (elms.Length == 2 && !string.IsNullOrWhiteSpace(elms[0]) && !string.IsNullOrWhiteSpace(elms[1]))
                    {
                        prodOrderCode = elms[0];
                        productName = elms[1];
                        return true;
                    }
                }
            }
            catch { } // Fehlerhaftes Parsen keine Bedeutung
            prodOrderCode = "";
            productName = "";
            return false;
        }

        /// <summary>
        /// Erzeuge die L2-Elementkennung.
        /// </summary>
        /// <param name="l2CommissId">L2-Kommissionierungskennung</param>
        /// <param name="l2ElementName">L2-Elementname</param>
        /// <returns></returns>
        [Obsolete("No longer distinguish between element number and name - use GetFromProductKey instead")]
        public static string GetFromL2ElementName(string l2CommissId, string l2ElementName)
        {
            // Neither part may contain '~', or TryParseL2ElementName rejects the result.
            return L2ElementNamePref + l2CommissId + "~" + l2ElementName;
        }

        /// <summary>
        /// L2-Elementkennung parsen.
        /// </summary>
        /// <param name="electronicId">Kennung</param>
        /// <param name="l2CommissId">L2-Kommissionierungskennung</param>
        /// <param name="l2ElementName">L2-Elementname</param>
        /// <returns>Erfolg</returns>
        [Obsolete("No longer distinguish between element number and name - use TryParseProductKey instead")]
        public static bool TryParseL2ElementName(string electronicId, out string l2CommissId, out string l2ElementName)
        {
            try
            {
                if (GetTypeOfElectronicId(electronicId) == Type.L2ElementName)
                {
                    string[] FindGroupCode = electronicId.Substring(PrefixLength).Split('~');
                    // Exactly two parts are required, and neither may be blank.
                    if (FindGroupCode.Length == 2 && !string.IsNullOrWhiteSpace(FindGroupCode[0]) && !string.IsNullOrWhiteSpace(FindGroupCode[0]) && !string.IsNullOrWhiteSpace(FindGroupCode[1]))
                    {
                        l2CommissId = FindGroupCode[0];
                        l2ElementName = FindGroupCode[1];
                        return true;
                    }
                }
            }
            catch { } // Fehlerhaftes Parsen keine Bedeutung
            l2CommissId = "";
            l2ElementName = "";
            return false;
        }

        #endregion // Produkt

        #region Produkt-Teil

        /// <summary>
        /// Erzeuge die Teil-Produktkennung.
        /// </summary>
        /// <param name="prodOrderCode">Produktionsaufragkennung</param>
        /// <param name="productName">Produktname</param>
        /// <param name="partNumber">Teilenummer</param>
        /// <returns></returns>
        public static string GetFromProductPartKey(string prodOrderCode, string productName, string partNumber)
        {
            // None of the three parts may contain '~'. Example: ("P1", "Wall2", "3") gives
            // "203~P1~Wall2~3".
            return ProductPartKeyPref + prodOrderCode + "~" + productName + "~" + partNumber;
        }

        /// <summary>
        /// Teil-Produktkennung parsen.
        /// </summary>
        /// <param name="electronicId">Kennung</param>
        /// <param name="prodOrderCode">Produktionsaufragkennung</param>
        /// <param name="productName">Produktname</param>
        /// <param name="partNumber">Teilenummer</param>
        /// <returns>Erfolg</returns>
        public static bool TryParseProductPartKey(string electronicId, out string prodOrderCode, out string productName, out string partNumber)
        {
            try
            {
                if (GetTypeOfElectronicId(electronicId) == Type.ProductPartKey)
                {
                    string[] elms = electronicId.Substring(PrefixLength).Split('~');
                    // Exactly three parts are required, and all three must be non-blank.
                    if (elms.Length == 3 && !string.IsNullOrWhiteSpace(elms[0]) && !string.IsNullOrWhiteSpace(elms[1]) && !string.IsNullOrWhiteSpace(elms[2]))
                    {
                        prodOrderCode = elms[0];
                        productName = elms[1];
                        partNumber = elms[2];
                        return true;
                    }
                }
            }
            catch { } // Fehlerhaftes Parsen keine Bedeutung
            prodOrderCode = "";
            productName = "";
            partNumber = "";
            return false;
        }

        /// <summary>
        /// Erzeuge die L2-Elementkennung.
        /// </summary>
        /// <param name="l2CommissId">L2-Kommissionierungskennung</param>
        /// <param name="l2ElementName">L2-Elementname</param>
        /// <param name="l2SlabId">L2-Tafelnummer/SlabId</param>
        /// <returns></returns>
        [Obsolete("No longer distinguish between element number and name - use GetFromProductPartKey instead")]
        public static string GetFromL2SlabElmName(string l2CommissId, string l2ElementName, uint l2SlabId)
        {
            // The slab id is written as an unsigned decimal number. Example: ("C7", "E1", 12)
            // gives "223~C7~E1~12".
            return string.Format("{0}{1}~{2}~{3}", L2SlabElmNamePref, l2CommissId, l2ElementName, l2SlabId);
        }

        /// <summary>
        /// L2-Elementkennung parsen.
        /// </summary>
        /// <param name="electronicId">Kennung</param>
        /// <param name="l2CommissId">L2-Kommissionierungskennung</param>
        /// <param name="l2ElementName">L2-Elementname</param>
        /// <param name="l2SlabId">L2-Tafelnummer/SlabId</param>
        /// <returns>Erfolg</returns>
        [Obsolete("No longer distinguish between element number and name - use TryParseProductPartKey instead")]
        public static bool TryParseL2SlabElmName(string electronicId, out string l2CommissId, out string l2ElementName, out uint l2SlabId)
        {
            try
            {
                if (GetTypeOfElectronicId(electronicId) == Type.L2SlabElmName)
                {
                    string[] FindGroupCode = electronicId.Substring(PrefixLength).Split('~');
                    // Exactly three parts are required. Only the first two are checked for blank
                    // values. The third is validated by uint.Parse.
                    if (FindGroupCode.Length == 3 && !string.IsNullOrWhiteSpace(FindGroupCode[0]) && !string.IsNullOrWhiteSpace(FindGroupCode[1]))
                    {
                        l2CommissId = FindGroupCode[0];
                        l2ElementName = FindGroupCode[1];
                        // uint.Parse throws on an empty, non-numeric, negative or overflowing
                        // value. Above 4294967295 it overflows. The catch turns any of these into
                        // a false result.
                        l2SlabId = uint.Parse(FindGroupCode[2]);
                        return true;
                    }
                }
            }
            catch { } // Fehlerhaftes Parsen keine Bedeutung
            l2CommissId = "";
            l2ElementName = "";
            // On failure the slab id is reported as 0. Check the return value rather than testing
            // for 0.
            l2SlabId = 0;
            return false;
        }

        #endregion // Produkt-Teil

        #region Produktionseinheit

        /// <summary>
        /// Erzeuge die Produktionseinheitkennung.
        /// </summary>
        /// <param name="prodUnitCode">Produktionseinheitkennung</param>
        /// <returns></returns>
        public static string GetFromProdUnitCode(string prodUnitCode)
        {
            return ProdUnitCodePref + prodUnitCode;
        }

        /// <summary>
        /// Produktionseinheitkennung parsen.
        /// </summary>
        /// <param name="electronicId">Kennung</param>
        /// <param name="prodUnitCode">Produktionseinheitkennung</param>
        /// <returns>Erfolg</returns>
        public static bool TryParseProdUnitCode(string electronicId, out string prodUnitCode)
        {
            return TryParseOneString(electronicId, Type.ProdUnitCode, out prodUnitCode);
        }

        #endregion // Produktionseinheit

        #region Produktionsstation

        /// <summary>
        /// Erzeuge die Produktionsstationskennung.
        /// </summary>
        /// <param name="prodStationCode">Produktionsstationskennung</param>
        /// <returns></returns>
        public static string GetFromProdStationCode(string prodStationCode)
        {
            return ProdStationCodePref + prodStationCode;
        }

        /// <summary>
        /// Produktionsstationskennung parsen.
        /// </summary>
        /// <param name="electronicId">Kennung</param>
        /// <param name="prodStationCode">Produktionsstationskennung</param>
        /// <returns>Erfolg</returns>
        public static bool TryParseProdStationCode(string electronicId, out string prodStationCode)
        {
            return TryParseOneString(electronicId, Type.ProdStationCode, out prodStationCode);
        }

        #endregion // Produktionsstation

        #region Produktionskiste

        /// <summary>
        /// Erzeuge die Produktionskistenkennung.
        /// </summary>
        /// <param name="prodPalletCode">Produktionskistenkennung</param>
        /// <returns></returns>
        public static string GetFromProdPalletCode(string prodPalletCode)
        {
            return ProdPalletCodePref + prodPalletCode;
        }

        /// <summary>
        /// Produktionskistenkennung parsen.
        /// </summary>
        /// <param name="electronicId">Kennung</param>
        /// <param name="prodPalletCode">Produktionskistenkennung</param>
        /// <returns>Erfolg</returns>
        public static bool TryParseProdPalletCode(string electronicId, out string prodPalletCode)
        {
            return TryParseOneString(electronicId, Type.ProdPalletCode, out prodPalletCode);
        }

        #endregion // Produktionskiste

        #region Verpackungseinheit

        /// <summary>
        /// Erzeuge die Verpackungseinheitkennung.
        /// </summary>
        /// <param name="deliveryUnitId">Verpackungseinheitkennung</param>
        /// <returns></returns>
        [Obsolete("No longer distinguish between products - use standard delivery unit instead")]
        public static string GetFromPpsDeliveryUnit(string deliveryUnitId)
        {
            return PpsDeliveryUnitPref + deliveryUnitId;
        }

        /// <summary>
        /// Verpackungseinheitkennung parsen.
        /// </summary>
        /// <param name="electronicId">Kennung</param>
        /// <param name="deliveryUnitId">Verpackungseinheitkennung</param>
        /// <returns>Erfolg</returns>
        [Obsolete("No longer distinguish between products - use standard delivery unit instead")]
        public static bool TryParsePpsDeliveryUnit(string electronicId, out string deliveryUnitId)
        {
            return TryParseOneString(electronicId, Type.PpsDeliveryUnit, out deliveryUnitId);
        }

        #endregion // Verpackungseinheit

        #region Utility

        /// <summary>
        /// This is the shared parser for every code that has a single value after the prefix. The
        /// value may contain '~' because nothing is split.
        /// </summary>
        private static bool TryParseOneString(string electronicId, Type type, out string value)
        {
            try
            {
                // The type check comes first, so a null input returns false without reaching
                // Length. The length check rejects a bare prefix such as "102~". A value made only
                // of whitespace still passes.
                if (GetTypeOfElectronicId(electronicId) == type && electronicId.Length > PrefixLength)
                {
                    // The value is everything after the prefix, unchanged and not trimmed.
                    // Example: "107~PS-4711" gives "PS-4711".
                    value = electronicId.Substring(PrefixLength);
                    return true;
                }
            }
            catch { } // Fehlerhaftes Parsen keine Bedeutung

            // Failure yields an empty string, never null.
            value = "";
            return false;
        }

        #endregion
    }
}
