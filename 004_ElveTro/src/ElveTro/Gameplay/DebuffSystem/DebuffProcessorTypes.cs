namespace ElveTro.Gameplay.DebuffSystem
{
    /// <summary>
    /// Kinds of slow-down processor.
    /// </summary>
    public enum DebuffProcessorTypes
    {

        //Процессор замедления
        SpeedDownProcessor,

    //Процессор замедления на время, активации
    SpeedDownActivationProcessor,

    //Процессор замедления производства
    SpeedDownProductionProcessor,

        DownGivesProcessor
    }

}
