/*
 * Two pairs of types describe symbol data: a plain DTO with a subclass that tracks changes through
 * overridden setters, and a record DTO with a wrapper that tracks changes to its own copy. The
 * extension methods turn a tracked XYZInternalClass back into a plain XYZDTO or duplicate it field
 * by field.
 */
using MITEVEX.Engine.Utilities.Reflection;

namespace Sandwich.Sandbox
{

    public static class SandboxExtensions
    {

        internal static XYZDTO GetDTO(this XYZInternalClass ic)
        {

            // Builds a fresh base-type object, so the result carries no dirty state and later
            // edits to either object do not touch the other.
            return new XYZDTO { Symbol = ic.Symbol, Exchange = ic.Exchange, Number1 = ic.Number1, Number2 = ic.Number2, MyEnum = ic.MyEnum };

        }

        internal static XYZInternalClass Copy(this XYZInternalClass ic)
        {

            // The copy is filled through the overriding setters, so any value that differs from
            // its field default, such as a non-null Symbol or a Number1 of 5, sets IsDirty on the
            // new object; only a source whose five values all equal their defaults gives a copy
            // with IsDirty false.
            return new XYZInternalClass { Symbol = ic.Symbol, Exchange = ic.Exchange, Number1 = ic.Number1, Number2 = ic.Number2, MyEnum = ic.MyEnum };

        }



    }

    public class XYZDTO
    {

        public virtual string Symbol { get; set; }

        public virtual string Exchange { get; set; }

        public virtual decimal Number1 { get; set; }

        public virtual decimal? Number2 { get; set; }

        public virtual MyEnum MyEnum { get; set; }

    }

    internal class XYZInternalClass : XYZDTO
    {
        /// <summary>
        /// Once set to true it stays true; nothing in this class sets it back to false.
        /// </summary>
        private bool IsDirty { get; set; }

        private string _symbol { get; set; }

        /// <summary>
        /// Each setter stores into a private backing property and marks the object dirty only when
        /// the value actually changes, so assigning the same value again leaves IsDirty as it was.
        /// </summary>
        public override string Symbol { get => _symbol; set { if (_symbol != value) { if (!IsDirty) { this.IsDirty = true; } this._symbol = value; } } }

        private string _exchange { get; set; }

        public override string Exchange { get => _exchange; set { if (_exchange != value) { if (!IsDirty) { this.IsDirty = true; } this._exchange = value; } } }

        private decimal _number1 { get; set; }

        public override decimal Number1 { get => _number1; set { if (_number1 != value) { if (!IsDirty) { this.IsDirty = true; } this._number1 = value; } } }

        private decimal? _number2 { get; set; }

        public override decimal? Number2 { get => _number2; set { if (_number2 != value) { if (!IsDirty) { this.IsDirty = true; } this._number2 = value; } } }

        private MyEnum _myEnum { get; set; }

        public override MyEnum MyEnum { get => _myEnum; set { if (_myEnum != value) { if (!IsDirty) { this.IsDirty = true; } this._myEnum = value; } } }

    }

    /// <summary>
    /// As a record it has value equality and supports with-expressions, which ABCInternalClass uses
    /// to copy it.
    /// </summary>
    public record ABCDTO
    {

        public virtual string Symbol { get; set; }

        public virtual string Exchange { get; set; }

        public virtual decimal Number1 { get; set; }

        public virtual decimal? Number2 { get; set; }

        public virtual MyEnum MyEnum { get; set; }

    }

    internal record ABCInternalClass : ABCDTO
    {
        /// <summary>
        /// Holds the wrapper's own state; the hiding properties below read and write this object,
        /// not the inherited base properties.
        /// </summary>
        private ABCDTO _dto { get; set; }


        public ABCInternalClass()
        {
            // An empty DTO is created so the getters return defaults instead of failing on a null
            // _dto.
            _dto = new ABCDTO();
        }

        public ABCInternalClass(ABCDTO dto)
        {

            // The with-expression makes a shallow copy, so later edits through this wrapper do not
            // change the caller's dto.
            this._dto = dto with { };
        }

        public void Update(ABCDTO dto)
        {
           
        }

        private bool IsDirty { get; set; }

        /// <summary>
        /// These members hide rather than override the base ones, so code holding the object as
        /// ABCDTO reads the inherited properties, which the wrapper never sets, and not _dto; for
        /// example Symbol set to "X" here still reads null through an ABCDTO reference.
        /// </summary>
        public new string Symbol { get => _dto.Symbol; set { if (_dto.Symbol != value) { this.IsDirty = true; this._dto.Symbol = value; } } }

        public new string Exchange { get => _dto.Exchange; set { if (_dto.Exchange != value) { this.IsDirty = true; this._dto.Exchange = value; } } }

        public new decimal Number1 { get => _dto.Number1; set { if (_dto.Number1 != value) { this.IsDirty = true; this._dto.Number1 = value; } } }

        public new decimal? Number2 { get => _dto.Number2; set { if (_dto.Number2 != value) { this.IsDirty = true; this._dto.Number2 = value; } } }

        public new MyEnum MyEnum { get => _dto.MyEnum; set { if (_dto.MyEnum != value) { this.IsDirty = true; this._dto.MyEnum = value; } } }

    }



}
