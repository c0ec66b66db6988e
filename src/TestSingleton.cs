/*
 * A test unit whose UpdateTest quits the game through the ApplicationSettings object tagged
 * "GameController".
 */
using UnityEngine;

public class TestSingleton : TestUnit
{
    public float t = 3f;
    protected internal override void UpdateTest()
    {
        IDynamicSingleton<ApplicationSettings>.FindInstanceByTag("GameController").QuitGame();
    }
}
