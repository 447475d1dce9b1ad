// A plain stand-in for the Shatter Toolkit's ShatterScheduler, written for this project: each task
// added runs on the scheduler's next Update.
using System.Collections.Generic;
using UnityEngine;

public class ShatterScheduler : MonoBehaviour
{
    private readonly Queue<IShatterTask> tasks = new Queue<IShatterTask>();

    public void AddTask(IShatterTask task)
    {
        tasks.Enqueue(task);
    }

    public void Update()
    {
        // Tasks added while these run wait for the next Update.
        int count = tasks.Count;
        for (int i = 0; i < count; i++)
        {
            tasks.Dequeue().Run();
        }
    }
}
