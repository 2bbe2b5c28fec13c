/// <summary>
/// Outcome codes for queuing an action: success, no workers, no path.
/// </summary>
public enum ActionQueueResult
{

    OK,
    NoWorkers,
    PathNotAvailable
}
