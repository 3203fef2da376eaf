/*
 * Carries an enum as its raw underlying number, so a value crosses a data-contract boundary even
 * when the two sides define different members. Only the number is serialized. The enum form is
 * produced on demand by boxing that number and unboxing it as TEnum, which succeeds even for
 * numbers that no member names. Equality, hashing and ordering all go through that enum form.
 */
using System;
using System.Runtime.Serialization;

namespace BRATEDOR.BELRAVEL.ServiceContract.Tools
{
    /// <summary>Transportable Enum value with NO fixed string representation.</summary>
    [DataContract]
    public struct VerEnum<TEnum, TUnderlyingtype> : IComparable<VerEnum<TEnum, TUnderlyingtype>>, IComparable<TEnum>, IComparable
        where TEnum : struct, IComparable
        where TUnderlyingtype : struct
    {
        /// <summary>
        /// This is the only serialized state. Data-contract deserialization fills it without
        /// running the constructor, so the enum check below is skipped there, as it is for
        /// default(VerEnum), which holds zero.
        /// </summary>
        [DataMember]
        private TUnderlyingtype _value;

        public VerEnum(TUnderlyingtype value)
        {
            // This assert runs only in debug builds; release builds keep the enum check below but
            // do not verify the underlying type.
            System.Diagnostics.Debug.Assert(System.Enum.GetUnderlyingType(typeof(TEnum)) == typeof(TUnderlyingtype));
            Type t = typeof(TEnum);
            if (!t.IsEnum)
                throw new InvalidOperationException(t.Name + " is not a valid Enum type");
            _value = value;
        }

        /// <summary>Gets the underlying wire value.</summary>
        public TUnderlyingtype UnderlyingValue => _value;

        /// <summary>Gets the enum value as defined on THIS side of the wire, which changes when/if the enum values changed.</summary>
        public TEnum Value => (TEnum)(object)_value;

        /// <summary>Gets a value determining whether the underlying value is defined for this enum.</summary>
        public bool IsValueValid => System.Enum.IsDefined(typeof(TEnum), _value);



        /// <summary>
        /// Converts undefined numbers too: 7 with no member 7 becomes (TEnum)7, so test
        /// IsValueValid first when that matters.
        /// </summary>
        public static implicit operator TEnum(VerEnum<TEnum, TUnderlyingtype> transport) { return transport.Value; }

        public override string ToString()
        {
            // Gives "[7] ?" for an undefined number; otherwise the number is followed by the
            // member name as defined on this side.
            if (!IsValueValid)
                return string.Format("[{0}] ?", UnderlyingValue);
            return string.Format("[{0}] {1}", UnderlyingValue, Value.ToString());
        }

        #region IComparable members

        int IComparable<VerEnum<TEnum, TUnderlyingtype>>.CompareTo(VerEnum<TEnum, TUnderlyingtype> other) { return CompareTo(other); }

        int IComparable<TEnum>.CompareTo(TEnum other) { return Value.CompareTo(other); }

        int IComparable.CompareTo(object obj)
        {
            if (obj is VerEnum<TEnum, TUnderlyingtype>)
            {
                VerEnum<TEnum, TUnderlyingtype> objT = (VerEnum<TEnum, TUnderlyingtype>)obj;
                return CompareTo(objT);
            }
            else
            {
                // A boxed TEnum is compared directly. Null ranks lower, and any other type makes
                // the enum's CompareTo throw ArgumentException.
                return Value.CompareTo(obj);
            }
        }

        /// <summary>
        /// Both explicit interface methods share this, so ordering follows the enum's underlying
        /// numeric order, not member names.
        /// </summary>
        private int CompareTo(VerEnum<TEnum, TUnderlyingtype> other) { return Value.CompareTo(other.Value); }

        #endregion IComparable members

        #region Equals and GetHashCode implementation

        public override bool Equals(object obj)
        {
            // Accepting a boxed TEnum as well keeps the mixed == overloads consistent with
            // wrapper-to-wrapper equality.
            if (obj is VerEnum<TEnum, TUnderlyingtype>)
            {
                VerEnum<TEnum, TUnderlyingtype> tmpTransport = (VerEnum<TEnum, TUnderlyingtype>)obj;
                return Value.Equals(tmpTransport.Value);
            }
            else if (obj is TEnum)
            {
                TEnum tmpValue = (TEnum)obj;
                return Value.Equals(tmpValue);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Hashes the enum form, like Equals, so equal wrappers hash alike.
        /// </summary>
        public override int GetHashCode() { return Value.GetHashCode(); }

        public static bool operator ==(VerEnum<TEnum, TUnderlyingtype> a, VerEnum<TEnum, TUnderlyingtype> b) { return a.Equals(b); }
        public static bool operator ==(VerEnum<TEnum, TUnderlyingtype> a, TEnum b) { return a.Equals(b); }
        /// <summary>
        /// Uses the enum's own Equals, which agrees with the wrapper-first overload above.
        /// </summary>
        public static bool operator ==(TEnum a, VerEnum<TEnum, TUnderlyingtype> b) { return a.Equals(b.Value); }
        public static bool operator !=(VerEnum<TEnum, TUnderlyingtype> a, VerEnum<TEnum, TUnderlyingtype> b) { return !(a == b); }
        public static bool operator !=(VerEnum<TEnum, TUnderlyingtype> a, TEnum b) { return !(a == b); }
        public static bool operator !=(TEnum a, VerEnum<TEnum, TUnderlyingtype> b) { return !(a == b); }

        #endregion Equals and GetHashCode implementation
    }
}
