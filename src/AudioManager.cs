using UnityEngine;

/// <summary>
/// Scene singleton with the game sounds. Sounds play only while the sound setting
/// (PlayerPrefs "Settings_Sound") is 1.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Link { get; private set; }

    /// <summary>
    /// Source of the one-shot sounds; it must hold a clip from the start, because the monsters'
    /// contact damage reads its length.
    /// </summary>
    public AudioSource sourceSound;

    /// <summary>
    /// Shot sound per weapon type, indexed by (int)Weapons.WeaponsManager.eType.
    /// </summary>
    public AudioClip[] WeaponFire;
    /// <summary>
    /// Sounds of a hit monster.
    /// </summary>
    public AudioClip[] MonsterAttack;

    public AudioClip EatSound;
    public AudioClip ShopBuySound;
    public AudioClip TakeQuestPlatformSound;
    public AudioClip QuestCompletedSound;

    private void Awake()
    {
        Link = this;
    }

    public void playEatSound()
    {
        PlaySound(EatSound);
    }

    public void playShopBuy()
    {
        PlaySound(ShopBuySound);
    }

    public void playTakeQuestPlatform()
    {
        PlaySound(TakeQuestPlatformSound);
    }

    public void playQuestCompleted()
    {
        PlaySound(QuestCompletedSound);
    }

    /// <summary>
    /// The player is hit: one of the monster sounds at random.
    /// </summary>
    public void playMonsterAttack()
    {
        PlaySound(MonsterAttack[Random.Range(0, MonsterAttack.Length)]);
    }

    void PlaySound(AudioClip clip)
    {
        if (PlayerPrefs.GetInt("Settings_Sound") != 1)
            return;

        sourceSound.clip = clip;
        sourceSound.Play();
    }
}
