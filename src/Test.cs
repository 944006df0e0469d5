using UnityEngine;

/// <summary>
/// In-game self test: runs StartTest on start, logs its result and keeps it in Passed.
/// </summary>
public abstract class Test : MonoBehaviour
{
    /// <summary>
    /// Null until the test ends.
    /// </summary>
    public bool? Passed { get; private set; }

    private void Start()
    {
        StartTest();
    }

    public abstract void StartTest();

    protected void TestStarted()
    {
        Debug.Log(string.Format("Test {0}: started", GetType().Name), this);
    }

    protected void TestPassed()
    {
        Passed = true;
        Debug.Log(string.Format("Test {0}: passed", GetType().Name), this);
    }

    protected void TestFailed()
    {
        Passed = false;
        Debug.Log(string.Format("Test {0}: failed", GetType().Name), this);
    }
}
