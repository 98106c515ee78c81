/*
 * Small scene scripts are built alone with Engine.Build and Make, or loaded with the menu scene,
 * then stepped frame by frame while transforms, renderers, audio and light values are checked.
 */
using DigitalRuby.PyroParticles;
using UnityEngine;
using Xunit;

public class ComponentTests : Game
{
    /// <summary>
    /// Each call makes a new named GameObject carrying only T.
    /// </summary>
    static T Make<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void S1_HasPlayedBeforeClearsTheFirstSave(bool played)
    {
        PlayerPrefs.SetInt("Currency", 5000);
        PlayerPrefs.SetInt("Hellablue2", 1);
        // Without HasPlayed01 the first menu frame resets Currency to StartingCurrency and clears
        // Hellablue2; with it, both survive. HasPlayed01 is 1 afterwards either way.
        if (played) PlayerPrefs.SetInt("HasPlayed01", 1);
        Load("Menu");
        Frame();
        Assert.Equal(played ? 5000 : PlayerData.StartingCurrency, PlayerPrefs.GetInt("Currency"));
        Assert.Equal(played ? 1 : 0, PlayerPrefs.GetInt("Hellablue2"));
        Assert.Equal(1, PlayerPrefs.GetInt("HasPlayed01"));
    }

    [Fact]
    public void S2_MouseTurnsTheViewWithPitchClamped()
    {
        KeysForCamera cam = null;
        Engine.Build(() => { cam = Make<KeysForCamera>("Camera"); cam.minY = -10; cam.maxY = 30; });
        Input.SetAxis("Mouse X", 1);
        Input.SetAxis("Mouse Y", 1);
        Run(0.5f);
        // Mouse axes turn the view only while Mouse0 is held.
        Assert.Equal(Quaternion.identity, cam.transform.localRotation);
        Input.Hold("Mouse0");
        Run(1);
        // Yaw turns 100 degrees per second of full axis; pitch settles at 330, that is −30, the
        // negative of maxY, and after reversing at 10, the negative of minY.
        Assert.Equal(330, cam.transform.localEulerAngles.x, 1);
        Assert.Equal(100, cam.transform.localEulerAngles.y, 1);
        Input.SetAxis("Mouse Y", -1);
        Run(1);
        Assert.Equal(10, cam.transform.localEulerAngles.x, 1);
        Assert.Equal(200, cam.transform.localEulerAngles.y, 1);
    }

    [Fact]
    public void S3_KeyRemovesTheEffect()
    {
        DestroyEffect fx = null;
        Engine.Build(() => fx = Make<DestroyEffect>("Effect"));
        Frame("A");
        Assert.True(fx.gameObject);
        // X destroys the effect's GameObject; A leaves it.
        Frame("X");
        Assert.False(fx.gameObject);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void S4_S7_SplashOnOwnOrForwardedCollision(bool forwarded)
    {
        GameObject fx = null;
        ParticleSystem splash = null, trail = null;
        Engine.Build(() =>
        {
            fx = new GameObject("Fx");
            fx.AddComponent<MeshRenderer>();
            FxSplash fxs = fx.AddComponent<FxSplash>();
            fxs.Ps_Splash = splash = Make<ParticleSystem>("Ps_Splash");
            fxs.Ps_Trail = trail = Make<ParticleSystem>("Ps_Trail");
            splash.transform.SetParent(fx.transform);
            trail.transform.SetParent(fx.transform);
            trail.Play();
            GameObject falling = fx;
            if (forwarded)
            {
                // The splash stands still; a ball falls onto its child's collider.
                Make<FireCollisionForwardScript>("Hit").gameObject.AddComponent<SphereCollider>().transform.SetParent(fx.transform);
                falling = new GameObject("Ball");
            }
            else Make<SphereCollider>("Water");
            falling.transform.position = new Vector3(0, 3, 0);
            falling.AddComponent<Rigidbody>();
            falling.AddComponent<SphereCollider>();
        });
        MeshRenderer renderer = fx.GetComponent<MeshRenderer>();
        // Frames stop at the first one with the renderer hidden, so the timings below count from
        // the splash: the object still exists 1.9 s later and is gone by 2.1 s.
        for (int i = 0; i < 100 && renderer.enabled; i++) Frame();
        Assert.False(renderer.enabled);
        Run(1.9f);
        Assert.True(fx);
        Run(0.2f);
        Assert.False(fx);
    }

    [Fact]
    public void S5_PlaySoundPlaysAtStart()
    {
        AudioSource audio = null;
        Engine.Build(() => { audio = Make<PlaySound>("Music").GetComponent<AudioSource>(); audio.clip = new AudioClip("theme"); });
        Assert.False(audio.isPlaying);
        // Playback starts on the first frame, not when the component is built.
        Frame();
        Assert.True(audio.isPlaying);
        Assert.True(Played("theme"));
    }

    [Fact]
    public void SoundManagerReplacesOrPlaysOver()
    {
        Load("Menu");
        AudioSource effects = SoundManager.instance.effectsSource;
        SoundManager.instance.PlaySound("ok1");
        SoundManager.instance.PlaySound("wow", true);
        // A plain PlaySound replaces the effects clip; with true the clip plays over it and the
        // source keeps ok1. All three are still recorded in order.
        Assert.Equal("ok1", effects.clip.name);
        SoundManager.instance.PlaySound("yeah1");
        Assert.Equal("yeah1", effects.clip.name);
        Assert.Equal(new[] { "ok1", "wow", "yeah1" }, AudioSource.played);
    }

    [Fact]
    public void S6_LightDimsAfterDelay()
    {
        Light light = null;
        Engine.Build(() =>
        {
            light = Make<Light>("Light");
            light.intensity = 2;
            csLightControl control = light.gameObject.AddComponent<csLightControl>();
            control._lihgt = light;
            control.Delay = 1;
            control.Down = 0.7f;
        });
        Run(0.9f);
        Assert.Equal(2, light.intensity);
        Run(2);
        // Nothing happens for the 1 s Delay; then intensity falls 0.7 per second: at 2.9 s, 2 −
        // 0.7 × 1.9 = 0.67, and it stops at 0.
        Assert.Equal(0.67f, light.intensity, 0.03f);
        Run(3);
        Assert.Equal(0, light.intensity);
    }
}
