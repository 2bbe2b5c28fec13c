using ElveTro.Common.Json;
using ElveTro.Gameplay.ProcessorSystem;
using ElveTro.Gameplay.ResourceSystem;

public class AddResourcesMagicListener : Listener
{
    
}

public class AddResourcesProcessor : Processor<AddResourcesMagicListener>
{
    private string resourceId;
    private int resourceCount;

    /// <summary>
    /// Reads the single resource id from "resources" and the amount from "count". It throws only
    /// when the parameters are missing or not loaded.
    /// </summary>
    public AddResourcesProcessor(JsonParameters parameters)
    {
        if (parameters == null || !parameters.IsLoaded)
        {
            throw new System.ArgumentException("Для магии AddResources не заданы параметры. Для этой магии обязателен параметр 'resources'");
        }

        this.resourceId = parameters.Get<string>("resources");
        this.resourceCount = parameters.Get<int>("count");
    }
    
    public override void End(AddResourcesMagicListener obj)
    {
    }

    /// <summary>
    /// Each start grants the same amount again, so two activations give twice the resource. End
    /// does nothing.
    /// </summary>
    public override void Start(AddResourcesMagicListener obj)
    {
        var objectResources = new ObjectResources();
        objectResources.Add(resourceId, resourceCount);
        ResourceSystem.PutResources(objectResources);
    }
}
