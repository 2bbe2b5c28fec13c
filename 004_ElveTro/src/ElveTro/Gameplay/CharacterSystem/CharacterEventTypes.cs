/*
 * Character event codes in the 0x6000 block: base reached, characters finished, actions cleared.
 */
namespace ElveTro.Gameplay.CharacterSystem
{
    public static class CharacterEventTypes
    {

        public const int ReachBase = 0x6001;
        public const int CharactersFinished = 0x6002;

        //Очищение действий персонажей 0x6003
        public const int ClearActions = 0x6003;

    }

}
