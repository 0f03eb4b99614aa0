using System.Collections;

/// <summary>
/// A coroutine run on CoroutineManager.instance that can be stopped from outside with kill().
/// </summary>
public class Job
{
    private IEnumerator coroutine;
    private bool running;
    private bool killed;

    public Job(IEnumerator coroutine, bool shouldStart)
    {
        this.coroutine = coroutine;
        if (shouldStart)
            Start();
    }

    void Start()
    {
        if (running)
            return;
        running = true;
        CoroutineManager.instance.StartCoroutine(DoWork());
    }

    // Each step hands the inner coroutine's yield to the manager, so WaitForSeconds still works.
    IEnumerator DoWork()
    {
        while (!killed && coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }
        running = false;
    }

    public void kill()
    {
        killed = true;
        running = false;
    }
}
