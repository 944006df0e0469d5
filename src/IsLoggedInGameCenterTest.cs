/*
 * A Test subclass whose StartTest is empty and reports no outcome.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class IsLoggedInGameCenterTest : Test
{
    public override void StartTest()
    {
    }
}
