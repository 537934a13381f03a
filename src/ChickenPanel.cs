using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Для отображения спрайтов курочек и листания между ними в меню выбора расы
/// </summary>
public class ChickenPanel : MonoBehaviour 
{
    /// <summary>
    /// Ключ КР, спрайт и описание для шаблона первого листа
    /// </summary>
    [Serializable]
    public class ChickenData
    {
        [SerializeField]
        private int m_eggsPrice = 0;

        [SerializeField]
        private string m_name = string.Empty;

        [SerializeField]
        [ResourcesPath(typeof(Sprite))]
        private string m_spritePath = string.Empty;

        [SerializeField]
        [ResourcesPath(typeof(Texture))]
        private string m_texturePath = string.Empty;

        public string Name
        {
            get
            {
                return m_name;
            }
        }

        public string SpritePath
        {
            get
            {
                return m_spritePath;
            }
        }

        public string TexturePath
        {
            get
            {
                return m_texturePath;
            }
        }
        public int EggsPrice
        {
            get
            {
                return m_eggsPrice;
            }
        }
    }

    /// <summary>
    /// Отображения Имени
    /// </summary>
    [SerializeField]
    private Text m_name;

    /// <summary>
    /// Номера КР
    /// </summary>
    [SerializeField]
    private Text m_number;

    /// <summary>
    /// Спрайт КР
    /// </summary>
    [SerializeField]
    private Image m_image;

    [SerializeField]
    private GameObject m_playButton;

    [SerializeField]
    private Button m_buyButton;

    [SerializeField]
    private Text m_buyPrice;

    [SerializeField]
    private Sprite m_cage;

    /// <summary>
    /// Список всех КР
    /// </summary>
    [SerializeField]
    private ChickenData[] m_chickenSprites = new ChickenData[0];

    /// <summary>
    /// Выбранный id определенного спрайта КР и описания
    /// </summary>
    private int m_selected;

    /// <summary>
    /// Загружаем все спрайты и описания
    /// </summary>
    public void Init()
    {
        //Add first chicken to inventory, if dont have
        if (SingletonGameObject<ProfilePrefs.Profile>.Instance.Inventory.Have(m_chickenSprites[0]) == false)
        {
            // The first chicken is always owned, so at least one entry can be selected.
            SingletonGameObject<ProfilePrefs.Profile>.Instance.Inventory.Buy(m_chickenSprites[0]);
        }

        // The saved index may be out of range; UpdateTexts clamps it.
        m_selected = SingletonGameObject<ProfilePrefs.Profile>.Instance.Settings.SelectedChicken;
        UpdateTexts();
    }

    /// <summary>
    /// Листает на предыдущий спрайт КР, меняя id выбранного и текста
    /// </summary>
    public void ToLeft()
    {
        // No wrap-around; paging past either end stays on the end entry after clamping.
        m_selected--;
        UpdateTexts();
    }

    /// <summary>
    /// Листает на следующий спрайт КР, меняя id выбранного и текста
    /// </summary>
    public void ToRight()
    {
        m_selected++;
        UpdateTexts();
    }

    private void UpdateTexts()
    {
        // The only bounds check on m_selected; Buy relies on it having run first.
        m_selected = Mathf.Clamp(m_selected, 0, m_chickenSprites.Length - 1);
        ChickenData data = m_chickenSprites[m_selected];
        m_name.text = data.Name;
        // For entry 3 of 12 this shows "03/12".
        m_number.text = (m_selected + 1).ToString("00") + "/" + m_chickenSprites.Length.ToString("00");

        ProfilePrefs.Inventory inventory = SingletonGameObject<ProfilePrefs.Profile>.Instance.Inventory;

        bool have = inventory.Have(data);
        m_playButton.SetActive(have);
        m_buyButton.gameObject.SetActive(have == false);
        // Set even while the buy button is hidden, so it is right once that button appears.
        m_buyButton.interactable = inventory.CanBuy(data);
        if (have)
        {
            m_image.sprite = Resources.Load<Sprite>(data.SpritePath);
            // Only owned chickens are saved as the selection and given their texture, so a locked
            // one is never picked.
            SingletonGameObject<ProfilePrefs.Profile>.Instance.Settings.SelectedChicken = m_selected;
            SingletonGameObject<MainManager>.Instance.SetChickenTexturePath(data.TexturePath);
        }
        else
        {
            m_image.sprite = m_cage;
            m_buyPrice.text = data.EggsPrice.ToString();
        }
    }

    public void Buy()
    {
        // Uses the index clamped by the last UpdateTexts.
        ChickenData data = m_chickenSprites[m_selected];
        ProfilePrefs.Inventory inventory = SingletonGameObject<ProfilePrefs.Profile>.Instance.Inventory;
        inventory.Buy(data);
        UpdateTexts();

        SingletonGameObject<MainManager>.Instance.StartScreen.UpdateEggs();
    }

    public ChickenData[] ChickenSprites
    {
        get
        {
            return m_chickenSprites;
        }
    }
}
