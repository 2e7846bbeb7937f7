/*
 * Checks KeyData's serialization and change notification: GetObjectData writes into a
 * SerializationInfo that the serialization constructor reads back, and setting a property raises
 * PropertyChanged with its name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MimeTec.Applications.CEX.CryptoGraphic;
using MimeTec.Applications.CEX.Data;
using Xunit;

namespace CEX.Tests
{
    public class KeyDataTests
    {
        private static SerializationInfo NewInfo()
        {
            // The FormatterConverter lets the info convert a stored value to the type that a
            // reader asks for.
            return new SerializationInfo(typeof(KeyData), new FormatterConverter());
        }

        [Fact]
        public void SerializationRoundTripKeepsEveryFieldAndCutsALongName()
        {
            // A 200-character name is longer than the 128 characters that the round trip keeps.
            KeyData key = new KeyData(Guid.NewGuid(), Guid.NewGuid(), new string('k', 200), "2026-01-02", "2026-03-04", (Algorithms)2, (BlockSizes)1, CipherModes.CBC);
            SerializationInfo info = NewInfo();

            key.GetObjectData(info, new StreamingContext());
            KeyData copy = new KeyData(info, new StreamingContext());

            Assert.Equal(key.CreatorID, copy.CreatorID);
            Assert.Equal(key.KeyId, copy.KeyId);
            Assert.Equal(new string('k', 128), copy.KeyName);
            Assert.Equal("2026-01-02", copy.CreatedOn);
            Assert.Equal("2026-03-04", copy.LastAccess);
            Assert.Equal((Algorithms)2, copy.Algorithm);
            Assert.Equal((BlockSizes)1, copy.BlockSize);
            Assert.Equal(CipherModes.CBC, copy.CipherMode);
        }

        [Fact]
        public void EnumsStoredAsNumbersComeBack()
        {
            SerializationInfo info = NewInfo();
            info.AddValue("CreatorID", Guid.Empty);
            info.AddValue("KeyId", Guid.Empty);
            info.AddValue("KeyName", "key");
            info.AddValue("CreatedOn", "");
            info.AddValue("LastAccess", "");
            // The enums are stored as plain ints here, and the constructor must still read them
            // back as Algorithms, BlockSizes and CipherModes.
            info.AddValue("Algorithm", 3);
            info.AddValue("BlockSize", 4);
            info.AddValue("CipherMode", 0);

            KeyData key = new KeyData(info, new StreamingContext());

            Assert.Equal(3, (int)key.Algorithm);
            Assert.Equal(4, (int)key.BlockSize);
            // A stored 0 is expected to read back as CBC.
            Assert.Equal(CipherModes.CBC, key.CipherMode);
        }

        [Fact]
        public void SettingAPropertyRaisesItsChange()
        {
            KeyData key = new KeyData();
            List<string> changed = new List<string>();
            key.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            key.KeyName = "name";
            key.CipherMode = CipherModes.CBC;

            // Exactly one notification for each set, in the order the properties were set.
            Assert.Equal(new[] { "KeyName", "CipherMode" }, changed);
        }
    }
}
