// A plain stand-in for the Shatter Toolkit's IShatterTask, written for this project: a piece of
// work that ShatterScheduler runs.
public interface IShatterTask
{
    void Run();
}
