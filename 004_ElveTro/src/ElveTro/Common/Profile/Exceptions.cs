/*
 * Exception types for profile lookups: a name that is already taken, a named profile that is
 * missing, and no profiles at all.
 */
using System;

namespace ElveTro.Common.Profile
{
    public class ProfileAlreadyExistException : Exception
    {
        /// <summary>
        /// The message is the localized PROFILE_ALREADY_EXISTS text, with the profile name inserted
        /// by string.Format.
        /// </summary>
        public ProfileAlreadyExistException(string profileName): base(string.Format(Localization.Get("PROFILE_ALREADY_EXISTS"), profileName))
        {
        }
    }

    public class ProfileNotFoundException : Exception
    {
        public ProfileNotFoundException(string profileName): base($"Profile \"{profileName}\" not found!")
        {
        }
    }
    
    public class ProfilesNotFoundException : Exception
    {
        public ProfilesNotFoundException(): base($"Profiles not found!")
        {
        }
    }
}
