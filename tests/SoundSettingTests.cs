/*
 * Tests two sound panels against the stored SOUND value and the scene's AudioSource volumes: the
 * flat SettingSound and the VR SoundSettingControl tab. After one frame, each panel shows the
 * stored level on its slider and the on icon. Muting swaps the icons. Applying copies the slider
 * value to the AudioSources, and cancelling or declining puts back the last applied level.
 * StoredSound resets the engine loop and runs Init again, so it reads what reached the file rather
 * than what is in memory.
 */
using GardeLin;
using NoVR.GUI;
using Setting;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SoundSettingTests : GameTest
{
    static float StoredSound()
    {
        EngineLoop.Reset();
        SettingConfig.Instance.Init();
        return SettingConfig.Instance.GetValue(SettingID.SOUND);
    }

    [Fact]
    public void FlatSoundSettingMutesAppliesAndCancels()
    {
        SettingConfig.Instance.Init();
        AudioSource engine = Add<AudioSource>("Engine"), voice = Add<AudioSource>("Voice");
        var sound = Add<SettingSound>("SoundSetting");
        sound.soundSlider = Add<Slider>("Slider");
        sound.OnSound = new GameObject("OnIcon");
        sound.OffSound = new GameObject("OffIcon");
        Frames(1);
        Assert.Equal(1f, sound.soundSlider.value);
        Assert.True(sound.OnSound.activeSelf && !sound.OffSound.activeSelf);

        // The icons swap one frame after the mute. Unmuting straight away returns the slider to 1,
        // the level it had before.
        sound.MuteSound(true);
        Frames(1);
        Assert.True(sound.OffSound.activeSelf && !sound.OnSound.activeSelf);
        sound.MuteSound(false);
        Assert.Equal(1f, sound.soundSlider.value);

        // Apply copies 0.4 to both sources. The later 0.9 exists only on the slider, so Cancel
        // returns the slider to 0.4 and leaves the volumes untouched.
        sound.soundSlider.value = 0.4f;
        sound.ApplySound();
        Assert.Equal(0.4f, engine.volume);
        Assert.Equal(0.4f, voice.volume);
        sound.soundSlider.value = 0.9f;
        sound.CancelSound();
        Assert.Equal(0.4f, sound.soundSlider.value);
        Assert.Equal(0.4f, engine.volume);

        // Unmuting a level at or under 0.1 brings back the stored one.
        sound.soundSlider.value = 0.05f;
        sound.MuteSound(true);
        sound.MuteSound(false);
        Assert.Equal(0.4f, sound.soundSlider.value);
        // After the mute and unmute, SaveSetting writes the store. Reading 0.4 from the file shows
        // that the 0.05 level was never kept.
        Add<SaveSetting>("Save").SaveSettingConfig();
        Assert.Equal(0.4f, StoredSound());
    }

    [Fact]
    public void VrSoundTabStepsTenPercentMutesAndAppliesWithTheBoard()
    {
        SettingConfig.Instance.Init();
        new VrRig();
        // Idle is created inactive, yet the accept below is expected to set its volume as well.
        AudioSource engine = Add<AudioSource>("Engine"), idle = Add<AudioSource>("Idle", false);
        // The tab starts inactive and is switched on only after its slider and icons are assigned,
        // so it sees them filled in when it activates.
        var tab = Add<SoundSettingControl>("SoundContent", false);
        tab.soundSlider = Add<Slider>("Slider");
        tab.OnSound = VrRig.Gazeable("OnSound", KIND_SELECTION_RADIAL.Simplest).gameObject;
        tab.OffSound = VrRig.Gazeable("OffSound", KIND_SELECTION_RADIAL.Simplest).gameObject;
        tab.gameObject.SetActive(true);
        var board = Add<ActiveSettingButton>("OK");
        Frames(1);
        Assert.True(tab.OnSound.activeSelf && !tab.OffSound.activeSelf);

        // Plus at full volume stays at 1. Each Minus then removes 0.1, so two give 0.8, compared
        // to four places because of float rounding.
        tab.PlusSound();
        Assert.Equal(1f, tab.soundSlider.value);
        tab.MinusSound();
        tab.MinusSound();
        Assert.Equal(0.8f, tab.soundSlider.value, 4);
        // Off drops the slider to 0 and enables the off icon's ActiveGUIVR. On brings back the 0.8
        // that the slider held just before.
        tab.SetOffSound();
        Assert.Equal(0f, tab.soundSlider.value);
        Assert.True(tab.OffSound.activeSelf && tab.OffSound.GetComponent<ActiveGUIVR>().enabled);
        tab.SetOnSound();
        Assert.Equal(0.8f, tab.soundSlider.value, 4);
        Assert.True(tab.OnSound.activeSelf && !tab.OffSound.activeSelf);

        // OK applies 0.8 to every AudioSource, the inactive Idle included.
        board.AcceptSetting();
        Assert.Equal(0.8f, engine.volume, 4);
        Assert.Equal(0.8f, idle.volume, 4);

        // Stepping down to nothing shows the off icon; declining brings the applied level back.
        tab.gameObject.SetActive(false);
        tab.gameObject.SetActive(true);
        // From 0.2, two steps of 0.1 reach 0, which is the point where the off icon replaces the
        // on icon.
        tab.soundSlider.value = 0.2f;
        tab.MinusSound();
        tab.MinusSound();
        Assert.True(tab.OffSound.activeSelf && !tab.OnSound.activeSelf);
        // Declining returns the slider to the last accepted level, 0.8.
        board.DeclineSetting();
        Assert.Equal(0.8f, tab.soundSlider.value, 4);

        // A tab left without OK or Cancel and then destroyed keeps out of later applies.
        tab.gameObject.SetActive(false);
        tab.gameObject.SetActive(true);
        tab.MinusSound();
        // The tab is destroyed after one step down (to 0.7) and without OK or Cancel. A later
        // apply must still store 0.8.
        Object.Destroy(tab.gameObject);
        Frames(1);
        SettingConfig.Instance.ApplySetting();
        Assert.Equal(0.8f, StoredSound(), 4);
    }
}
