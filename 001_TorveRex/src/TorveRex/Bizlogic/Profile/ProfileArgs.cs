using System;

namespace TorveRex.Bizlogic.Profile
{
    /// <summary>
    /// What a profile change is about: the kind of change, the section and entry it touches and the new value.
    /// </summary>
    public class ProfileChangedArgs : EventArgs
    {
        public ProfileChangedArgs(ProfileChangeType changeType, string section, string entry, object value)
        {
            ChangeType = changeType;
            Section = section;
            Entry = entry;
            Value = value;
        }

        public ProfileChangeType ChangeType { get; private set; }
        public string Section { get; private set; }
        public string Entry { get; private set; }
        public object Value { get; private set; }
    }

    /// <summary>
    /// A change about to be made; a handler sets Cancel to stop it.
    /// </summary>
    public class ProfileChangingArgs : ProfileChangedArgs
    {
        public ProfileChangingArgs(ProfileChangeType changeType, string section, string entry, object value)
            : base(changeType, section, entry, value)
        {
        }

        public bool Cancel { get; set; }
    }
}
