/*
 * Magic event codes in the 0x9000 block, from 0x9003 to 0x9014, written in decimal-looking steps
 * inside hex literals.
 */
using UnityEngine.Events;
using ElveTro.Common.Consts;

namespace ElveTro.Gameplay.MagicSystem
{

    public static class MagicEventTypes
    {

        //Цельное событие "Использования маг процессора"
        //Отвечает за цепочку действий от начала до конца
        public const int StartUsing = 0x9003;
        public const int EndUsing = 0x9004;

        public const int StartRenewal = 0x9005;
        public const int StartWarning = 0x9006;
        public const int StopWarning = 0x9007;
        
        public const int ResetProcessors = 0x9008;

        public const int ResetSelectedProcessor = 0x9009;

        /// <summary>
        /// 0x9009 is followed by 0x9010, so 0x900A to 0x900F stay free.
        /// </summary>
        public const int ProcessorSelected = 0x9010;

        public const int StartInterval = 0x9011;

		public const int StartUsingByInvoker = 0x9012;
		public const int EndUsingByInvoker = 0x9013;

		public const int SpeedUpChange = 0x9014;

    }

}
