/*
 * Checks network connectivity through Utilities.HasConnection and logs the result.
 */
using UnityEngine;

public class NetworkTest : Test
{
    public override void StartTest()
    {
        TestStarted();

        bool hasNetwork = false;
        try
        {
            hasNetwork = Utilities.HasConnection();
            // The test passes whenever the check returns, with or without a connection; only an
            // exception fails it.
            TestPassed();
        }
        catch (System.Exception exception)
        {
            Debug.Log(string.Format("Exception: {0}", exception), this);
            TestFailed();
        }

        Debug.Log(string.Format("Test {0}: Has network ==> {1}", this.GetType().Name, hasNetwork), this);
    }
}
