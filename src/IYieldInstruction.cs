/// <summary>
/// Object a coroutine run by AsyncManager can yield; AsyncManager polls IsFinished every frame
/// and resumes the coroutine once it is true.
/// </summary>
public interface IYieldInstruction
{
    bool IsFinished { get; }
}
