/*
 * Profile event codes in the 0x7000 block: profile changed and profile created.
 */
namespace ElveTro.Common.Profile
{

    public static class ProfileEventTypes
    {

        public const int ProfileChanged = 0x7001;

        public const int ProfileCreated = 0x7002;

    }

}
