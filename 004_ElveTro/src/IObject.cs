/// <summary>
/// Anything that exposes a string identifier.
/// </summary>
public interface IObject
{

    //Идентификатор объекта
    string ObjectId
    {
        get;
    }
}
