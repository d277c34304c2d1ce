/*
 * Plays game sound by SoundType: on first use it loads each clip into a lookup table and preloads
 * a pool of 15 Sound components. One-shot effects and looped music are then drawn from that pool.
 * Looped sounds are tracked per type, so each plays at most once and can be stopped and returned
 * to the pool; one-shot sounds go back through DestroyOneShotSound. Music and effect switches
 * start from saved options and gate new playback.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class SoundPlayer : MonoBehaviour
{
    /// <summary>
    /// Pool that hands out and takes back Sound components cloned from soundPrefab.
    /// </summary>
    ComponentManager audioComponentManager = null;
	
    Dictionary<SoundType, AudioClip> soundClipList = null;
    /// <summary>
    /// Looping sounds by type; an entry exists only between PlayLoopSound and the stop or release
    /// that removes it.
    /// </summary>
    Dictionary<SoundType, Sound> loopSoundList = null;

    GameObject soundPrefab = null;

    bool enabledMusicSound = false;
    bool enabledEffectSound = false;

    private bool initialized = false;
    
    void Init()
    {
        // The flag is set before loading, so the body runs once even though Awake and each public
        // method call Init.
        if (initialized) return;
        initialized = true;
        
        // 음악 Prefab을 Resource에서 로드
        soundPrefab = Resources.Load("GamePrefabs/SoundPref") as GameObject;
        
        // 반복 재생 되어야 하는 음악을 저장하기 위한 리스트
        loopSoundList = new Dictionary<SoundType, Sound>();

        // 재활용을 위한 로직
        audioComponentManager = new ComponentManager();
        audioComponentManager.PreloadComponent(soundPrefab.GetComponent<Sound>(), 15);

        InitializeSoundClip();

        //  음악, 효과음의 ON, OFF 여부를 세팅
        enabledMusicSound = !LocalSaveData.GameOption.MusicOff;
        enabledEffectSound = !LocalSaveData.GameOption.SoundOff;
        // Runs after the switches are set, so these silent plays happen only when effect sound is
        // on.
        TemporarySoundPlay();
    }

    private void Awake()
    {
        if (!initialized) Init();
    }

    /// <summary>
    /// 단일 srtype 재생
    /// </summary>
    public void PlayOneShotSound(SoundType soundType, float fVolume = 1f, Transform parentTransform = null)
    {
        // The switch is checked before Init, so before Init has run the field is still false and
        // the call returns without playing.
        if(!enabledEffectSound) return;
        if (!initialized) Init();
        
        AudioClip clip;

        // 전달 받은 sound 타입으로 sound를 사용
        if (soundClipList.TryGetValue(soundType, out clip)) {
            // The pooled instance gets the clip and volume before playing; a type missing from
            // soundClipList plays nothing.
            Sound sound = (Sound)audioComponentManager.InstantiateComponent(soundPrefab.GetComponent<Sound>());
            sound.InitializeForReuse(clip, fVolume);

            // A null parentTransform leaves the sound at the scene root.
            sound.transform.parent = parentTransform;
            sound.PlaySound();
        }
    }

    /// <summary>
    /// 사운드 제거
    /// </summary>
    public void DestroyOneShotSound(Sound sound)
    {
        // Returns a one-shot Sound to the pool; this class does not track one-shot sounds, so it
        // releases them only here.
        audioComponentManager.ReleaseComponent(sound);
    }

    /// <summary>
    /// 루프 사운드 재생
    /// </summary>
    public void PlayLoopSound(SoundType soundType, float fVolume = 1f, Transform parentTransform = null)
    {
        if(!enabledMusicSound) return;
        if (!initialized) Init();

        // A type that is already looping is ignored, so repeated calls do not stack copies of the
        // same music.
        if (loopSoundList.ContainsKey(soundType)) return;

        AudioClip clip;

        // SE Info를 검색
        // 매핑안되어있는 사운드면 로드 X
        if (soundClipList.TryGetValue(soundType, out clip)) {
            Sound sound = (Sound)audioComponentManager.InstantiateComponent(soundPrefab.GetComponent<Sound>());
            sound.InitializeForReuse(clip, fVolume);

            sound.transform.parent = parentTransform;
            sound.PlayLoopSound();

            loopSoundList.Add(soundType, sound);
        }
    }

    public void StopLoopSound(SoundType soundType)
    {
        if (!initialized) Init();

        Sound sound = null;

        // Stopping a type that is not looping does nothing.
        if (loopSoundList.TryGetValue(soundType, out sound)) {
            sound.StopLoopSound();
            loopSoundList.Remove(soundType);
            audioComponentManager.ReleaseComponent(sound);
        }
    }

    void InitializeSoundClip()
    {
        // Dictionary.Add throws on a repeated key, so each SoundType can be mapped only once; a
        // missing or non-AudioClip resource is stored as null because of the as cast.
        soundClipList = new Dictionary<SoundType, AudioClip>();

        AudioClip audioClip = null;

        audioClip = Resources.Load("Sounds/alice_booster") as AudioClip;
        soundClipList.Add(SoundType.MagicPotionBooster, audioClip);

        audioClip = Resources.Load("Sounds/alice_booster_last") as AudioClip;
        soundClipList.Add(SoundType.MagicPotionExplosion, audioClip);

        audioClip = Resources.Load("Sounds/alice_ring") as AudioClip;
        soundClipList.Add(SoundType.CatchCandy, audioClip);

        audioClip = Resources.Load("Sounds/alice_item") as AudioClip;
        soundClipList.Add(SoundType.CatchItem, audioClip);

        audioClip = Resources.Load("Sounds/alice_goldbar") as AudioClip;
        soundClipList.Add(SoundType.CatchGold, audioClip);

        // Effect Sound
        audioClip = Resources.Load("Sounds/alice_cardmonster_die") as AudioClip;
        soundClipList.Add(SoundType.CardMonsterDie, audioClip);

        audioClip = Resources.Load("Sounds/alice_cardmonster_die2") as AudioClip;
        soundClipList.Add(SoundType.CardMonsterDie2, audioClip);

        audioClip = Resources.Load("Sounds/alice_cardmonster_hit") as AudioClip;
        soundClipList.Add(SoundType.CardMonsterHit, audioClip);

        audioClip = Resources.Load("Sounds/alice_character_die") as AudioClip;
        soundClipList.Add(SoundType.CharacterDie, audioClip);

        audioClip = Resources.Load("Sounds/alice_jack_alarm") as AudioClip;
        soundClipList.Add(SoundType.JackAppearAlarm, audioClip);

        audioClip = Resources.Load("Sounds/alice_jack_attack") as AudioClip;
        soundClipList.Add(SoundType.JackAttack, audioClip);

        audioClip = Resources.Load("Sounds/alice_specialattack") as AudioClip;
        soundClipList.Add(SoundType.SpecialAttackUse, audioClip);

        audioClip = Resources.Load("Sounds/alice_score_hi") as AudioClip;
        soundClipList.Add(SoundType.HighScoreInGame, audioClip);

        audioClip = Resources.Load("Sounds/alice_point_max") as AudioClip;
        soundClipList.Add(SoundType.HighScoreInResult, audioClip);

        audioClip = Resources.Load("Sounds/alice_friend_save") as AudioClip;
        soundClipList.Add(SoundType.FriendSave, audioClip);

        audioClip = Resources.Load("Sounds/alice_cake_use") as AudioClip;
        soundClipList.Add(SoundType.CakeUse, audioClip);

        audioClip = Resources.Load("Sounds/alice_critical") as AudioClip;
        soundClipList.Add(SoundType.Critical, audioClip);

        audioClip = Resources.Load("Sounds/alice_luckyshot") as AudioClip;
        soundClipList.Add(SoundType.LuckyShot, audioClip);

        audioClip = Resources.Load("Sounds/alice_time_rabbit") as AudioClip;
        soundClipList.Add(SoundType.TimeRabbitUse, audioClip);

        audioClip = Resources.Load("Sounds/alice_buy") as AudioClip;
        soundClipList.Add(SoundType.SuccessBuyItemInShop, audioClip);

        audioClip = Resources.Load("Sounds/alice_pet_decision") as AudioClip;
        soundClipList.Add(SoundType.PetDecision, audioClip);

        audioClip = Resources.Load("Sounds/alice_cake_send") as AudioClip;
        soundClipList.Add(SoundType.CakeSend, audioClip);


        // UI
        audioClip = Resources.Load("Sounds/alice_money_no") as AudioClip;
        soundClipList.Add(SoundType.NoMoney, audioClip);

        audioClip = Resources.Load("Sounds/alice_button") as AudioClip;
        soundClipList.Add(SoundType.ButtonPress, audioClip);

        // BGM
        audioClip = Resources.Load("Sounds/alice_waitmusic") as AudioClip;
        soundClipList.Add(SoundType.UIMusic, audioClip);

        audioClip = Resources.Load("Sounds/alice_gamemusic") as AudioClip;
        soundClipList.Add(SoundType.GameMusic, audioClip);

        audioClip = Resources.Load("Sounds/alice_hatter_steal") as AudioClip;
        soundClipList.Add(SoundType.HatterSteal, audioClip);

        audioClip = Resources.Load("Sounds/alice_popup") as AudioClip;
        soundClipList.Add(SoundType.Popup, audioClip);

        audioClip = Resources.Load("Sounds/alice_electricspark") as AudioClip;
        soundClipList.Add(SoundType.ElectricSpark, audioClip);

        audioClip = Resources.Load("Sounds/alice_openpet") as AudioClip;
        soundClipList.Add(SoundType.BuyPetEffect, audioClip);
    }

    void TemporarySoundPlay()
    {
        // Each clip is played at volume 0, so nothing is heard.
        PlayOneShotSound(SoundType.CardMonsterHit, 0f);
        PlayOneShotSound(SoundType.CardMonsterDie, 0f);
        PlayOneShotSound(SoundType.CardMonsterDie2, 0f);
    }

    /// <summary>
    /// Stops game music first, so switching through these two methods leaves only one of the two
    /// tracks looping.
    /// </summary>
    public void PlayUIMusic()
    {
        StopLoopSound(SoundType.GameMusic);
        PlayLoopSound(SoundType.UIMusic);
    }

    public void PlayGameMusic()
    {
        StopLoopSound(SoundType.UIMusic);
        PlayLoopSound(SoundType.GameMusic);
    }

    public void EnableMusicSound(bool enable)
    {
        enabledMusicSound = enable;
		
        // Disabling stops and pools every tracked loop; enabling only sets the flag, so music
        // resumes only on a later PlayUIMusic, PlayGameMusic or PlayLoopSound call.
        if (!enabledMusicSound) {
            foreach (var item in loopSoundList)
            {
                Sound sound = item.Value;

                if (sound == null) continue;
				
                sound.StopLoopSound();
                audioComponentManager.ReleaseComponent(sound);
            }

            // Entries are cleared after the loop because removing them during foreach would
            // invalidate the enumerator.
            loopSoundList.Clear();
        }
    }

    public void EnableEffectSound(bool enable)
    {
        // Only affects later one-shot calls; this method does not stop sounds that are already
        // playing.
        enabledEffectSound = enable;
    }
}
