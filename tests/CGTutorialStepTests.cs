/*
 * Walks CGTutorialStep through its two held-key steps. Holding S switches the prompt image to the
 * DragRightJoystick_0 sprite and animator state. Holding W then destroys the prompt and logs done
 * tutorial, and input after that changes nothing. Log lines are captured through
 * Application.logMessageReceived and removed again in finally.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CGTutorialStepTests : GameTest
{
    [Fact]
    public void HoldSThenWThreeSecondsEachAdvancesThenFinishesTheTutorial()
    {
        var logs = new List<string>();
        Application.LogCallback keep = (text, stack, type) => logs.Add(text);
        Application.logMessageReceived += keep;
        try
        {
            EngineLoop.BeginSceneLoad();
            var prompt = new GameObject("PS3Prompt");
            Image ps3 = prompt.AddComponent<Image>();
            ps3.sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0f, 0f, 4f, 4f), Vector2.zero);
            Animator anim = prompt.AddComponent<Animator>();
            new GameObject("Tutorial").AddComponent<CGTutorialStep>().ps3 = ps3;
            EngineLoop.EndSceneLoad();

            Input.SetKey(KeyCode.S, true);
            Frames(100);
            Assert.NotEqual("DragRightJoystick_0", ps3.sprite.name);
            // The switch falls between frame 100 and frame 155 of holding S.
            Frames(55);
            Assert.Equal("DragRightJoystick_0", ps3.sprite.name);
            Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("DragRightJoystick_0"));
            Input.SetKey(KeyCode.S, false);

            // W pulls the count back from zero: the prompt goes only after three full seconds.
            Input.SetKey(KeyCode.W, true);
            Frames(100);
            // Comparing with null this way uses Unity's object equality, which is true once the
            // prompt is destroyed.
            Assert.True(ps3 != null);
            Frames(70);
            Assert.True(ps3 == null);
            Assert.Contains("done tutorial", logs);
            Input.SetKey(KeyCode.W, false);

            // Done, the tutorial takes no more keys: S and W again neither touch the gone prompt nor finish twice.
            Input.SetKey(KeyCode.S, true);
            Frames(180);
            Input.SetKey(KeyCode.S, false);
            Input.SetKey(KeyCode.W, true);
            Frames(180);
            // Exactly one captured line equals done tutorial after all the extra holding.
            Assert.Single(logs, "done tutorial");
        }
        finally { Application.logMessageReceived -= keep; }
    }
}
