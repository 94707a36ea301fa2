/*
 * Tests several components without a game scene. Each test builds GameObjects carrying one
 * component, assigns fields by name through GameScene.Set, and advances simulated frames with
 * GameScene.Frames. It then checks object activity, positions, material values or the text that
 * Printed captures.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;

// The parts that need no game scene, each on a GameObject as a scene would hold it.
public class PartsTests : EngineTest
{
    [Fact]
    public void CommentShowsTheTextInItsHolderOrLogsAnError()
    {
        var comments = new GameObject("Comments", typeof(CommentManager)).GetComponent<CommentManager>();
        GameScene.Set(comments, "commentType", CommentType.DoUnactive);
        // With no holder or text object assigned, Comment reports this error instead of throwing.
        Assert.Contains("Can't  Finde Comment Holde Objects", Printed(() => comments.Comment("X2")));

        comments.CommentHolder = new GameObject("Holder");
        comments.CommentText = new GameObject("Text", typeof(Text)).GetComponent<Text>();
        // The holder starts inactive, so the later check shows that Comment switches it back on.
        comments.CommentHolder.SetActive(false);
        comments.Comment("X3");
        Assert.Equal("X3", comments.CommentText.text);
        Assert.True(comments.CommentHolder.activeSelf);
    }

    [Fact]
    public void RateStarsLightUpToTheChoiceAndSubmitOpensTheUrl()
    {
        var rate = new GameObject("Rate", typeof(RateSystem)).GetComponent<RateSystem>();
        GameObject[] stars = Enumerable.Range(0, 5).Select(i => new GameObject("Star")).ToArray();
        var submit = new GameObject("Submit");
        GameScene.Set(rate, "Stars", stars);
        GameScene.Set(rate, "SubmiteButton", submit);
        GameScene.Set(rate, "URL", "https://example.com/rate");
        GameScene.Frames(1);
        // After one frame, the stars and the submit button are all hidden.
        Assert.False(submit.activeSelf || stars.Any(s => s.activeSelf));

        // The choice is zero-based: 2 lights stars 0, 1 and 2, leaves 3 and 4 off, and shows the
        // submit button.
        rate.SetStarTo(2);
        Assert.Equal(new[] { true, true, true, false, false }, stars.Select(s => s.activeSelf));
        Assert.True(submit.activeSelf);
        // A negative choice lights no star and hides the button again.
        rate.SetStarTo(-1);
        Assert.False(submit.activeSelf || stars.Any(s => s.activeSelf));
        Assert.Contains("https://example.com/rate", Printed(rate.Submite));
    }

    [Fact]
    public void MovingObstacleShuttlesAndLosesItsColliders()
    {
        var obstacle = new GameObject("Obstacle", typeof(Collider), typeof(BreakScript));
        obstacle.transform.position = new Vector3(1, 0, 0);
        var mover = obstacle.GetComponent<BreakScript>();
        mover.Speed = 3;
        mover.distanceTolerance = 0;
        mover.position2 = new Vector3(2, 0, 0);
        mover.Colls = new[] { obstacle.GetComponent<Collider>() };

        // Records the x position over sixty frames, so the whole shuttle is captured.
        var xs = Enumerable.Range(0, 60).Select(i =>
        {
            GameScene.Frames(1);
            return obstacle.transform.position.x;
        }).ToList();
        // Starting from x 1, the expected peak is x 3 within three decimal places.
        Assert.Equal(3, xs.Max(), 3);
        // Only samples from the peak onward are searched, so this minimum shows the return to x 1
        // rather than the start.
        Assert.Equal(1, xs.Skip(xs.IndexOf(xs.Max())).Min(), 3);

        mover.Setanim("break");
        GameScene.Frames(1);
        Assert.Null(obstacle.GetComponent<Collider>());
        // Destroyed Unity objects compare equal to null through ==, while the C# reference itself
        // is not null, so Assert.Null would not fit here.
        Assert.True(mover.Colls[0] == null);
    }

    [Fact]
    public void WheelSpinSetsTheClampedMotionAmount()
    {
        var wheel = new GameObject("Wheel", typeof(Rigidbody), typeof(ExampleWheelController));
        var controller = wheel.GetComponent<ExampleWheelController>();
        controller.acceleration = 30;
        controller.motionVectorRenderer = new GameObject("Motion", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
        controller.motionVectorRenderer.sharedMaterial = new Material(Shader.Load("Standard"));
        float Amount() => controller.motionVectorRenderer.material.GetFloat(Shader.PropertyToID("_MotionAmount"));

        // With both arrows held, the amount is expected to be 0.1 after ten frames. Releasing Up
        // leaves Down held, and ninety more frames must reach exactly -0.25.
        Input.SetKey(KeyCode.UpArrow, true);
        Input.SetKey(KeyCode.DownArrow, true);
        GameScene.Frames(10);
        Assert.Equal(0.1f, Amount(), 3);
        Input.SetKey(KeyCode.UpArrow, false);
        GameScene.Frames(90);
        Assert.Equal(-0.25f, Amount());
    }

    [Fact]
    public void MaterialFactoryCachesOneMaterialPerShaderUntilDisposed()
    {
        // The shader is loaded first so the factory can find it by name. A name with no loaded
        // shader throws ArgumentException.
        Shader.Load("Hidden/Post FX/Bloom");
        var factory = new MaterialFactory();
        Material bloom = factory.Get("Hidden/Post FX/Bloom");
        Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
        Assert.Equal("PostFX - Bloom", bloom.name);
        Assert.Equal(HideFlags.DontSave, bloom.hideFlags);
        Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Post FX/Missing"));

        // Disposing destroys the cached material. After a frame the old reference equals null, and
        // Get returns a different instance.
        factory.Dispose();
        GameScene.Frames(1);
        Assert.True(bloom == null);
        Assert.NotSame(bloom, factory.Get("Hidden/Post FX/Bloom"));
    }
}
