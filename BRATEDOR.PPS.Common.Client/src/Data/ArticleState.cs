/*
 * Turns element state DTOs of three contract versions into a client-side state with id, colour,
 * texts and a PpsElementState value, recording the contract version. Each DTO constructor chains
 * to the version-only constructor, copies the plain fields and then maps the service enum through
 * a chain of separate comparisons. Any service value none of them matches leaves the state
 * NotConfigured. Every property except Version stays writable after construction.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using BRATEDOR.PPS.Common.Client.Enum;
using BRATEDOR.PPS.ServiceContract.Data;

namespace BRATEDOR.PPS.Common.Client.Data
{
	public class ArticleState : IVersionedData
	{
		public int Id { get; set; }
		public Color Color { get; set; }
		public string Description { get; set; }
		public string DescriptionShort { get; set; }
		public PpsElementState State { get; set; }

        /// <summary>
        /// Read-only and set only by the int constructor, which every DTO constructor chains to.
        /// </summary>
        public int Version { get; }

		/// <summary>
		/// The V1 mapping has no Planned or FabHold branch, so neither state can come from this
		/// constructor.
		/// </summary>
		public ArticleState(ElementStateDto dto) : this(1)
		{
		    Id = dto.Id;
            Color = dto.Color;
		    Description = dto.Description;
		    DescriptionShort = dto.DescriptionShort;

		    // Default kept for any service value that is not listed in the comparisons below.
		    var state = PpsElementState.NotConfigured;

		    if(dto.State == ServiceContract.Enum.ElementState.Canceled)
		        state = PpsElementState.Canceled;
		    if(dto.State == ServiceContract.Enum.ElementState.Delivered)
		        state = PpsElementState.Delivered;
		    if(dto.State == ServiceContract.Enum.ElementState.Inventory)
		        state = PpsElementState.Inventory;
		    if(dto.State == ServiceContract.Enum.ElementState.Loaded)
		        state = PpsElementState.Loaded;
		    if(dto.State == ServiceContract.Enum.ElementState.ProductionFinished)
		        state = PpsElementState.ProductionFinished;
		    if(dto.State == ServiceContract.Enum.ElementState.QcHold)
		        state = PpsElementState.QcHold;
		    if(dto.State == ServiceContract.Enum.ElementState.Scrapped)
		        state = PpsElementState.Scrapped;

		    State = state;
		}

	    public ArticleState(ElementStateDtoV3 dto) : this(3)
	    {
            Id = dto.Id;
            Color = dto.Color;
	        Description = dto.Description;
	        DescriptionShort = dto.DescriptionShort;

	        var state = PpsElementState.NotConfigured;

	        // V3 adds Planned to the mapping compared with the V1 contract.
	        if (dto.State == ServiceContract.Enum.ElementStateV3.Planned)
	            state = PpsElementState.Planned;
	        if (dto.State == ServiceContract.Enum.ElementStateV3.Canceled)
	            state = PpsElementState.Canceled;
	        if (dto.State == ServiceContract.Enum.ElementStateV3.Delivered)
	            state = PpsElementState.Delivered;
	        if (dto.State == ServiceContract.Enum.ElementStateV3.Inventory)
	            state = PpsElementState.Inventory;
	        if (dto.State == ServiceContract.Enum.ElementStateV3.Loaded)
	            state = PpsElementState.Loaded;
	        if (dto.State == ServiceContract.Enum.ElementStateV3.ProductionFinished)
	            state = PpsElementState.ProductionFinished;
	        if (dto.State == ServiceContract.Enum.ElementStateV3.QcHold)
	            state = PpsElementState.QcHold;
	        if (dto.State == ServiceContract.Enum.ElementStateV3.Scrapped)
	            state = PpsElementState.Scrapped;

	        State = state;
	    }

        public ArticleState(ElementStateDtoV4 dto) : this(4)
        {
            Id = dto.Id;
            Color = dto.Color;
            Description = dto.Description;
            DescriptionShort = dto.DescriptionShort;

            var state = PpsElementState.NotConfigured;

            if (dto.State == ServiceContract.Enum.ElementStateV4.Planned)
                state = PpsElementState.Planned;
            if (dto.State == ServiceContract.Enum.ElementStateV4.Canceled)
                state = PpsElementState.Canceled;
            if (dto.State == ServiceContract.Enum.ElementStateV4.Delivered)
                state = PpsElementState.Delivered;
            if (dto.State == ServiceContract.Enum.ElementStateV4.Inventory)
                state = PpsElementState.Inventory;
            if (dto.State == ServiceContract.Enum.ElementStateV4.Loaded)
                state = PpsElementState.Loaded;
            if (dto.State == ServiceContract.Enum.ElementStateV4.ProductionFinished)
                state = PpsElementState.ProductionFinished;
            if (dto.State == ServiceContract.Enum.ElementStateV4.QcHold)
                state = PpsElementState.QcHold;
            // FabHold is mapped only for V4 DTOs.
            if (dto.State == ServiceContract.Enum.ElementStateV4.FabHold)
                state = PpsElementState.FabHold;
            if (dto.State == ServiceContract.Enum.ElementStateV4.Scrapped)
                state = PpsElementState.Scrapped;

            State = state;
        }

        /// <summary>
        /// Used alone, this leaves every other property at its default, so Description and
        /// DescriptionShort are null until assigned.
        /// </summary>
        public ArticleState(int version)
        {
            Version = version;
        }
    }
}
