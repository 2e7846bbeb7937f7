/*
 * Holds the descriptive record for one key: creator and key IDs, a name, creation and last-access
 * text, and the algorithm, block size and cipher mode chosen for it. Every property setter stores
 * its value and then raises PropertyChanged with that property's name. The class does its own
 * serialization: GetObjectData writes eight named values, and the SerializationInfo constructor
 * reads the same names back through the setters.
 */
#region Directives
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

using MimeTec.Applications.CEX.CryptoGraphic;

#endregion

namespace MimeTec.Applications.CEX.Data
{
    [Serializable]
    public class KeyData : ISerializable, INotifyPropertyChanged
    {
        private Algorithms _algorithm;
        private BlockSizes _blockSize;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The string fields start as empty strings rather than null, so a default instance never
        /// returns null for them.
        /// </summary>
        private string _lastAccess = string.Empty;
        private string _createdOn = string.Empty;
        private string _keyName = string.Empty;
        /// <summary>
        /// CBC is the only explicit default; algorithm and block size fall back to their enums'
        /// zero values.
        /// </summary>
        private CipherModes _cipherMode = CipherModes.CBC;
        private Guid _keyId = Guid.Empty;
        private Guid _creatorID = Guid.Empty;

        public KeyData()
        {

        }

        /// <summary>
        /// Assigns the fields directly, so a KeyName longer than 128 characters is stored uncut and
        /// no PropertyChanged event is raised.
        /// </summary>
        public KeyData(Guid CreatorId, Guid KeyId, string KeyName, string CreatedOn, string LastAccess, Algorithms Engine, BlockSizes BlockSize, CipherModes Mode)
        {
            _creatorID = CreatorId;
            _keyId = KeyId;
            _keyName = KeyName;
            _createdOn = CreatedOn;
            _lastAccess = LastAccess;
            _algorithm = Engine;
            _blockSize = BlockSize;
            _cipherMode = Mode;
        }

        /// <summary>
        /// Goes through the property setters, so a stored name is cut to 128 characters here too.
        /// The three enums are read as int and cast back, and each key must match one written in
        /// GetObjectData, or reading it fails.
        /// </summary>
        public KeyData(SerializationInfo info, StreamingContext ctxt)
        {
            CreatorID = (Guid)info.GetValue("CreatorID", typeof(Guid));
            KeyId = (Guid)info.GetValue("KeyId", typeof(Guid));
            KeyName = (string)info.GetValue("KeyName", typeof(string));
            CreatedOn = (string)info.GetValue("CreatedOn", typeof(string));
            LastAccess = (string)info.GetValue("LastAccess", typeof(string));
            Algorithm = (Algorithms)info.GetValue("Algorithm", typeof(int));
            BlockSize = (BlockSizes)info.GetValue("BlockSize", typeof(int));
            CipherMode = (CipherModes)info.GetValue("CipherMode", typeof(int));
        }

        public Guid CreatorID
        {
            get { return _creatorID; }
            set
            {
                _creatorID = value;
                OnPropertyChanged("CreatorID");
            }
        }

        public string CreatedOn
        {
            get { return _createdOn; }
            set
            {
                _createdOn = value;
                OnPropertyChanged("CreatedOn");
            }
        }

        public Guid KeyId
        {
            get { return _keyId; }
            set
            {
                _keyId = value;
                OnPropertyChanged("KeyId");
            }
        }

        public string KeyName
        {
            get { return _keyName; }
            set
            {
                // A name over 128 characters keeps only its first 128, so a 200-character name
                // loses its last 72. Null and empty values are stored as given.
                if (!String.IsNullOrEmpty(value) && value.Length > 128)
                    _keyName = value.Substring(0, 128);
                else
                    _keyName = value;
                OnPropertyChanged("KeyName");
            }
        }

        public CipherModes CipherMode
        {
            get { return _cipherMode; }
            set
            {
                _cipherMode = value;
                OnPropertyChanged("CipherMode");
            }
        }

        public BlockSizes BlockSize
        {
            get { return _blockSize; }
            set
            {
                _blockSize = value;
                OnPropertyChanged("BlockSize");
            }
        }

        public Algorithms Algorithm
        {
            get { return _algorithm; }
            set
            {
                _algorithm = value;
                OnPropertyChanged("Algorithm");
            }
        }

        public string LastAccess
        {
            get { return _lastAccess; }
            set
            {
                _lastAccess = value;
                OnPropertyChanged("LastAccess");
            }
        }

        void OnPropertyChanged(string info)
        {
            // The event is null when nothing has subscribed, and this check skips the call in that
            // case.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }

        /// <summary>
        /// The key strings here must match those in the deserialization constructor, or saved data
        /// will not load.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("CreatorID", CreatorID);
            info.AddValue("KeyId", KeyId);
            info.AddValue("KeyName", KeyName);
            info.AddValue("CreatedOn", CreatedOn);
            info.AddValue("LastAccess", LastAccess);
            info.AddValue("Algorithm", Algorithm);
            info.AddValue("BlockSize", BlockSize);
            info.AddValue("CipherMode", CipherMode);
        }
    }
}
