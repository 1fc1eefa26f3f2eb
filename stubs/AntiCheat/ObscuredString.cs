// Stand-in for Anti-Cheat Toolkit's ObscuredString (CodeStage): a string kept XOR-ed with a random key.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public sealed class ObscuredString
    {
        /// <summary>
        /// Only a key and the XOR-ed text are kept, so nothing reports tampering; the toolkit's
        /// ObscuredString also keeps a fake plain copy that its cheating detector checks.
        /// </summary>
        [SerializeField]
        private int currentCryptoKey;
        [SerializeField]
        private string hiddenValue;

        public ObscuredString()
        {
        }

        private ObscuredString(string value)
        {
            currentCryptoKey = System.Random.Shared.Next(1, char.MaxValue);
            hiddenValue = Xor(value, currentCryptoKey);
        }

        private static string Xor(string s, int key)
        {
            if (s == null)
            {
                return null;
            }
            char[] chars = s.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                chars[i] = (char)(chars[i] ^ key);
            }
            return new string(chars);
        }

        public static implicit operator ObscuredString(string value)
        {
            return value == null ? null : new ObscuredString(value);
        }

        public static implicit operator string(ObscuredString value)
        {
            return value == null ? null : Xor(value.hiddenValue, value.currentCryptoKey);
        }

        public override string ToString()
        {
            return this;
        }
    }
}
