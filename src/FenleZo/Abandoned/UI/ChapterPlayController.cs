using UnityEngine;
using UnityEngine.SceneManagement;
using FenleZo.Abandoned.Model.Managers;

namespace FenleZo.Abandoned.UI
{
    // Скрипт отображает кнопку запуска конкретной главы
    // Отображает доступность/недоступность главы
    public class ChapterPlayController : MonoBehaviour
    {
        // Номер главы (сцена ta1, ta2, ... )
        [Header("Config")]
        public int id;
        public bool isEmbedded = false;

        [Header("UI")]
        // Глава доступна для прохождения
        public GameObject availableObject;
        // Глава недоступна для прохождения (купите дополнительную главу)
        public GameObject unavailableObject;
        public GameObject playButton;
        public GameObject continueButton;
        public GameObject deleteSavesButton;

        // Хранилище атрибута, показывающего, доступна ли данная глава для прохождения
        private StorageValueBool storageChapterUnlocked;
        public bool IsUnlocked
        {
            get
            {
                return storageChapterUnlocked.value;
            }
        }

        private void Start()
        {
            InitialSetup();
        }

        // Задать базовые параметры в движке
        private void InitialSetup()
        {
            // Выполняем эту процедуру только один раз
            if (storageChapterUnlocked != null)
            {
                return;
            }
            storageChapterUnlocked = new StorageValueBool("chapter_unlocked_" + id.ToString());
            // Если глава встроена, значит она разблокирована по умолчанию
            if (isEmbedded)
            {
                if (!storageChapterUnlocked.value)
                {
                    storageChapterUnlocked.value = true;
                }
            }
        }


        // Обновить UI для текущей главы
        public void UpdateUI()
        {
            InitialSetup();
            // Если глава доступна для игры
            if (IsUnlocked)
            {
                if (availableObject != null)
                {
                    availableObject.SetActive(true);
                }
                if (unavailableObject != null)
                {
                    unavailableObject.SetActive(false);
                }
            }
            else
            {
                if (availableObject != null)
                {
                    availableObject.SetActive(false);
                }
                if (unavailableObject != null)
                {
                    unavailableObject.SetActive(true);
                }
            }

            if (SavesManager.Instance.IsChapterHasSaves(id))
            {
                playButton.SetActive(false);
                continueButton.SetActive(true);
                deleteSavesButton.SetActive(true);
            }
            else
            {
                playButton.SetActive(true);
                continueButton.SetActive(false);
                deleteSavesButton.SetActive(false);
            }
        }

        // Кнопка Play нажата
        public void Play()
        {
            PlayChapter();
        }

        // Начать выполнение
        private void PlayChapter()
        {
            global::Abandoned.Audio.AudioManager.Instance.ClickSound();
            string sceneName = "ta" + id.ToString();
            if (SceneManager.GetActiveScene().name == sceneName)
            {
                MenuController.Instance.CloseMenu();
                return;
            }
            SceneManager.LoadScene("2" + sceneName);
        }


        // Кнопка Buy нажата        
        public void Buy()
        {
            global::Abandoned.Audio.AudioManager.Instance.ClickSound();
            MenuController.Instance.shopScreen.ShowScreen();
        }

        // Вызывается из колбэка, когда покупка произведена
        public void UnlockDone()
        {
            InitialSetup();
            storageChapterUnlocked.value = true;
            MenuController.Instance.playScreen.ShowScreen();
        }
    }

}
