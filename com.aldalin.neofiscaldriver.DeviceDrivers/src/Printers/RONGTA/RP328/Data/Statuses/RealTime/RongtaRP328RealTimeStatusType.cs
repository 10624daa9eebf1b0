/*
 * Works as a closed set of four real-time status kinds, each with a byte code, a display name and
 * an interpreter that turns a status byte's bits into a result object. Each static instance
 * registers itself in a shared static map while it is being built. The static fields at the bottom
 * therefore fill the map as the type initializes, and Values and ProvideFor only read it
 * afterwards. Equality, hashing and the implicit conversion to byte all rely on the code alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328.Data.Statuses.RealTime.Interpriters;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328.Data.Statuses.RealTime {
    public sealed class RongtaRP328RealTimeStatusType {
        /// <summary>
        /// Has no initializer, so it stays null until the first constructor call creates it.
        /// Nothing outside the constructor ever adds to it.
        /// </summary>
        private static Dictionary<byte, RongtaRP328RealTimeStatusType> Map { get; set; }
        private byte Code { get; set; }
        private string Name { get; set; }
        private IRongtaRP328RealTimeStatusInterpriter Interpriter { get; set; }

        

        /// <summary>
        /// Runs only from the static field initializers below. Any exception thrown here therefore
        /// surfaces as a TypeInitializationException the first time the type is used.
        /// </summary>
        private RongtaRP328RealTimeStatusType(
            byte code,
            string name,
            IRongtaRP328RealTimeStatusInterpriter interpriter
        ) {
            if (name == null) {throw new Exception("Значение поля 'Name' не может быть NULL.");}
            if (interpriter == null) {throw new Exception("Значение поля 'Interpriter' не может быть NULL.");}
            Code = code;
            // The stored name is trimmed, so ToString never returns surrounding spaces.
            Name = name.Trim();
            Interpriter = interpriter;
            if (Map == null) {Map = new Dictionary<byte, RongtaRP328RealTimeStatusType>();}
            // Codes must be unique across the four instances: giving a new instance code 3, for
            // example, would fail here while the type initializes.
            if (Map.ContainsKey(Code)) {throw new Exception("Значение поля 'Code' должно быть уникальным.");}
            Map.Add(Code, this);
        }

        /// <summary>
        /// Passes the bits unchanged to this kind's interpreter and returns whatever result object
        /// it builds.
        /// </summary>
        public IRongtaRP328RealTimeStatus Interpritate(BitArray source) {
            return Interpriter.Interpritate(source);
        }

        public override string ToString() {
            return Name;
        }

        public override bool Equals(object obj) {
            return Equals(obj as RongtaRP328RealTimeStatusType);
        }

        /// <summary>
        /// Two instances are equal when their codes match. This agrees with GetHashCode, which
        /// hashes only the code.
        /// </summary>
        private bool Equals(RongtaRP328RealTimeStatusType other) {
            if (other == null)            {return false;}
            if (ReferenceEquals(this, other)) {return true;}
            if (other.Code == Code) {return object.Equals(other.Code, Code);}
            return false;
        }

        public override int GetHashCode() {
            return (Code.GetHashCode());
        }

        /// <summary>
        /// Handles a null left side itself: two nulls are equal, and null against an instance is
        /// not.
        /// </summary>
        public static bool operator ==(RongtaRP328RealTimeStatusType x, RongtaRP328RealTimeStatusType y) {
            if (Object.ReferenceEquals(x, null)) {return Object.ReferenceEquals(y, null);}
            return (x.Equals(y));
        }

        public static bool operator !=(RongtaRP328RealTimeStatusType x, RongtaRP328RealTimeStatusType y) {
            return (!(x == y));
        }

        /// <summary>
        /// For example, PaperStatus converts to 4. Converting a null reference throws
        /// NullReferenceException, because the operator reads Code directly.
        /// </summary>
        public static implicit operator byte(RongtaRP328RealTimeStatusType value) {
            return (value.Code);
        }

        public static RongtaRP328RealTimeStatusType[] Values { 
            get {
                return (Map.Values.ToArray());
            }
        }

        /// <summary>
        /// Scans the map for the instance whose interpreter reports exactly typeof(T) as its
        /// ResultType. For example, asking for RongtaRP328RealTimeErrorStatus returns ErrorStatus.
        /// If no interpreter matches, it throws NotSupportedException.
        /// </summary>
        public static RongtaRP328RealTimeStatusType ProvideFor<T> () where T : IRongtaRP328RealTimeStatus {
            foreach (var value in Map.Values) {
                if (value.Interpriter.ResultType == typeof (T)) {
                    return value;
                }
            } throw new NotSupportedException();
        }
        
        /// <summary>
        /// Codes 1 to 4 are what the implicit byte conversion yields for each kind. Each code must
        /// stay distinct, or type initialization fails.
        /// </summary>
        public static readonly RongtaRP328RealTimeStatusType PrinterStatus = new RongtaRP328RealTimeStatusType(1, "PrinterStatus", new RongtaRP328RealTimePrinterStatusInterpriter());
        public static readonly RongtaRP328RealTimeStatusType OfflineStatus = new RongtaRP328RealTimeStatusType(2, "OfflineStatus", new RongtaRP328RealTimeOfflineStatusInterpriter());
        public static readonly RongtaRP328RealTimeStatusType ErrorStatus = new RongtaRP328RealTimeStatusType(3, "ErrorStatus", new RongtaRP328RealTimeErrorStatusInterpriter());
        public static readonly RongtaRP328RealTimeStatusType PaperStatus = new RongtaRP328RealTimeStatusType(4, "PaperStatus", new RongtaRP328RealTimePaperStatusInterpriter());
    }
}
