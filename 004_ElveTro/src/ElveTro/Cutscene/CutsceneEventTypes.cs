/*
 * Holds two integer event codes, one for closing and one for finishing a cutscene.
 */
namespace ElveTro.Cutscene
{
    public class CutsceneEventTypes
    {
        public const int Close = 81921;
        public const int Finished = 81922;
    }
}
