/*
 * Wraps delivery-disposition entities of five contract versions as a delivery unit that records
 * its source version. Each public constructor maps its entity into the private initialiser. It
 * then attaches a state built from the entity's status id with the default handler, plus a fixed
 * action state of 0, false and no handler. V1 and V2 entities lack key, drawing and stack data, so
 * these are composed or zeroed, while V3 to V5 copy them across. Store resource and freighter data
 * are not supplied by any version.
 */
using BRATEDOR.PPS.Common.Client.Enum;
using BRATEDOR.PPS.ServiceContract.Data;
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;
using System;

namespace BRATEDOR.PPS.Common.Client.Data
{
	public class DeliveryUnit : IDeliveryUnit, IVersionedData
    {
        /// <summary>
        /// The key is "TA" plus the id, e.g. id 17 gives "TA17". The address joins site and street
        /// with one space. With no trailer number, IsTrailerNumberValid is false for every V1 unit.
        /// </summary>
        public DeliveryUnit(LDispoV1 entity) 
            : this(
            1, 
            entity.ID, 
            $"TA{entity.ID}",
            entity.Baustelle + @" " + entity.Baustrasse, 
            string.Empty, 
            string.Empty, 
            0, 
            entity.DatumLief)
        {
            State = new DeliveryUnitState(entity.ID_Status, DeliveryUnitStateHandler.DefaultStateHandler);
            ActionState = new DeliveryUnitActionState(0, false, null);   
        }

        /// <summary>
        /// Same as V1 except BemDriver becomes the trailer number, so validity depends on it being
        /// non-empty.
        /// </summary>
        public DeliveryUnit(LDispoV2 entity) 
            : this(
            2,
            entity.ID, 
            $"TA{entity.ID}",
            entity.Baustelle + @" " + entity.Baustrasse, 
            entity.BemDriver, 
            string.Empty, 
            0, 
            entity.DatumLief)
        {
            State = new DeliveryUnitState(entity.ID_Status, DeliveryUnitStateHandler.DefaultStateHandler);
            ActionState = new DeliveryUnitActionState(0, false, null);   
        }

        /// <summary>
        /// From V3 on, key, address, trailer, drawing, stack and date come straight from the
        /// entity.
        /// </summary>
        public DeliveryUnit(LDispoV3 entity)
            : this(
            3,
            entity.Id,
            entity.Key,
            entity.AddressDescription,
            entity.TrailerNumber,
            entity.DrawingNumber,
            entity.StackId,
            entity.DeliveryDate)
        {
            State = new DeliveryUnitState(entity.StatusId, DeliveryUnitStateHandler.DefaultStateHandler);
            ActionState = new DeliveryUnitActionState(0, false, null);
        }

        public DeliveryUnit(LDispoV4 entity)
            : this(
            4,
            entity.Id,
            entity.Key,
            entity.AddressDescription,
            entity.TrailerNumber,
            entity.DrawingNumber,
            entity.StackId,
            entity.DeliveryDate)
        {
            State = new DeliveryUnitState(entity.StatusId, DeliveryUnitStateHandler.DefaultStateHandler);
            ActionState = new DeliveryUnitActionState(0, false, null);
        }

        public DeliveryUnit(LDispoV5 entity)
            : this(
            5,
            entity.Id,
            entity.Key,
            entity.AddressDescription,
            entity.TrailerNumber,
            entity.DrawingNumber,
            entity.StackId,
            entity.DeliveryDate)
        {
            State = new DeliveryUnitState(entity.StatusId, DeliveryUnitStateHandler.DefaultStateHandler);
            ActionState = new DeliveryUnitActionState(0, false, null);
        }

		private DeliveryUnit(int version, int id, string key, string address, string trailerNumber, string drawingNumber, int stackId, DateTime deliveryDate)
	    {
	        Version = version;
	        Id = id;
		    Key = key;
		    Address = address;
	        TrailerNumber = trailerNumber;
	        // Derived once at construction: null or empty gives false, and any other text gives
	        // true.
	        IsTrailerNumberValid = !string.IsNullOrEmpty(trailerNumber);
	        DrawingNumber = drawingNumber;
	        StackId = stackId;
	        DeliveryDate = deliveryDate;
	    }

        private int Version { get; }

        int IVersionedData.Version => Version;

		public int Id { get; }

        public string Key { get; }

		/// <summary>
		/// Nullable in type but assigned a value by every constructor here.
		/// </summary>
		public DateTime? DeliveryDate { get; }

		public bool IsAddressValid => true;

	    public string Address { get; }

	    /// <summary>
	    /// DrawingNumber and StackId are the only members that can change after construction.
	    /// </summary>
	    public string DrawingNumber { get; set; }

	    public int StackId { get; set; }

		public DeliveryUnitState State { get; }

		public DeliveryUnitActionState ActionState { get; }

	    /// <summary>
	    /// Fixed values: no version supplies a store resource or freighter name, so both report
	    /// invalid and return null.
	    /// </summary>
	    public bool IsStoreResourceValid => false;

	    public IStoreResource StoreResource => null;

	    public bool IsFreighterNameValid => false;

	    public string FreighterName => null;

	    public bool IsTrailerNumberValid { get; }

	    public string TrailerNumber { get; }
    }
}
