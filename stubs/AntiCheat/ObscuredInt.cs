// Stand-in for Anti-Cheat Toolkit's ObscuredInt (CodeStage): an int kept XOR-ed with a random key.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        /// <summary>
        /// Only a key and the XOR-ed value are kept, so nothing reports tampering; the toolkit's
        /// ObscuredInt also keeps a fake plain copy that its cheating detector checks.
        /// </summary>
        [SerializeField]
        private int currentCryptoKey;
        [SerializeField]
        private int hiddenValue;

        private ObscuredInt(int value)
        {
            currentCryptoKey = System.Random.Shared.Next(1, int.MaxValue);
            hiddenValue = value ^ currentCryptoKey;
        }

        private int Value
        {
            get { return hiddenValue ^ currentCryptoKey; }
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value.Value;
        }

        public bool Equals(ObscuredInt other)
        {
            return Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredInt o ? Equals(o) : obj is int i && Value == i;
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
