/*
 * Holds a plain data record and a wrapper that keeps its own copy of one, forwards every property
 * to that copy, and notes whether any value has changed. The record is the form used for JSON and
 * for passing data out, and the wrapper copies it both when built from a record and when handing
 * one back. Because of these copies, edits made outside never reach the wrapped data, and changes
 * made through the wrapper stay inside it until a copy is taken.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using MITEVEX.Core;
using MITEVEX.Engine.Utilities;
using MITEVEX.Utilities;

namespace Sandwich.Sandbox
{
    /// <summary>
    /// Json.NET rejects input that leaves out any of these properties, but it accepts an explicit
    /// null.
    /// </summary>
    [JsonObject(ItemRequired = Required.AllowNull)]
    public record DEFDTO : IDEFDTO
    {
        public string? Symbol { get; set; }
        public string? Exchange { get; set; }
        public decimal Number1 { get; set; }
        public decimal? Number2 { get; set; }
        public MITEVEX.Engine.Utilities.Reflection.MyEnum MyEnum { get; set; }
    }
    internal record DEFInternalClass : IDEFDTO
    {
        private DEFDTO _dto;
        public DEFInternalClass()
        {
            this._dto = new DEFDTO();
        }
        public DEFInternalClass(DEFDTO dto)
        {
            // A `with` expression makes a shallow copy, so later changes to the caller's record
            // don't reach this wrapper. This holds here because every member is a string, a number
            // or an enum.
            this._dto = dto with { };
        }
        public DEFDTO GetClonedDTO()
        {
            // Hands back a copy so the caller can edit it without changing the wrapped state or
            // setting IsDirty.
            return this._dto with { };
        }
        private bool IsDirty { get; set; }
        public string? Symbol
        {
            get => _dto.Symbol;
            set
            {
                // Each setter follows this pattern: only a different value sets IsDirty, so
                // assigning the current value again leaves the flag unchanged.
                if (_dto.Symbol != value)
                {
                    IsDirty = true;
                    _dto.Symbol = value;
                }
            }
        }
        public string? Exchange
        {
            get => _dto.Exchange;
            set
            {
                if (_dto.Exchange != value)
                {
                    IsDirty = true;
                    _dto.Exchange= value;
                }
            }
        }
        public decimal Number1
        {
            get => _dto.Number1;
            set
            {
                if (_dto.Number1 != value)
                {
                    IsDirty = true;
                    _dto.Number1 = value;
                }
            }
        }

        public decimal? Number2
        {
            get => _dto.Number2;
            set
            {
                // The nullable comparison is lifted, so null to 5 counts as a change and null to
                // null does not.
                if (_dto.Number2 != value)
                {
                    IsDirty = true;
                    _dto.Number2 = value;
                }
            }
        }

        public MITEVEX.Engine.Utilities.Reflection.MyEnum MyEnum
        {
            get => _dto.MyEnum;
            set
            {
                if (_dto.MyEnum != value)
                {
                    IsDirty = true;
                    _dto.MyEnum = value;
                }
            }
        }
    }
    
}
