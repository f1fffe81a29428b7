using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cynevik
{
    /// <summary>
    /// Runs a game: throws items into the level over time, keeps the lists of items in play and
    /// the equipped item, starts the gameplay music and ends the run after a collision. Its Awake
    /// must run before the other gameplay objects wake, since they read the instance there.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        public static GameManager instance;

        public AudioPlayer audioPlayer;
        public ActivateEquipmentButtonBase activateEquipmentButton;
        /// <summary>
        /// The fenced level on the ground plane: x is world X and y is world Z.
        /// </summary>
        public Rect levelBounds;
        public GameObject donutPrefab;
        public GameObject iceCreamPrefab;
        public GameObject propellerHatPrefab;
        public float throwInterval = 3;
        public float itemLifetime = 12;
        /// <summary>
        /// Thrown items land at least this far inside the level bounds.
        /// </summary>
        public float throwMargin = 4;

        /// <summary>
        /// The items in play, one list for each prefab: donuts, ice creams, propeller hats.
        /// </summary>
        public List<Transform>[] items;
        public EquipmentBase equippedItem;

        GameObject[] prefabs;

        void Awake()
        {
            instance = this;
            prefabs = new[] { donutPrefab, iceCreamPrefab, propellerHatPrefab };
            items = new List<Transform>[prefabs.Length];
            for (int i = 0; i < items.Length; ++i)
                items[i] = new List<Transform>();
        }

        void Start()
        {
            audioPlayer.PlayMusicFromBeginningWithDefaultVolume(AudioPlayer.MUSIC_GAMEPLAY);
            StartCoroutine(ThrowItems());
        }

        IEnumerator ThrowItems()
        {
            while (true)
            {
                yield return new WaitForSeconds(throwInterval);
                SpawnFood(prefabs[Random.Range(0, prefabs.Length)], itemLifetime);
            }
        }

        /// <summary>
        /// Throws a new item of the prefab to a random goal inside the level; it lies there for
        /// lifetime seconds unless it is picked up.
        /// </summary>
        public void SpawnFood(GameObject prefab, float lifetime)
        {
            var goal = new Vector3(
                Random.Range(levelBounds.xMin + throwMargin, levelBounds.xMax - throwMargin),
                0,
                Random.Range(levelBounds.yMin + throwMargin, levelBounds.yMax - throwMargin));
            var rotation = Quaternion.AngleAxis(Random.Range(0f, 360f), Vector3.up);

            var obj = Instantiate(prefab);
            obj.GetComponent<ItemBase>().Init(this, goal, rotation, lifetime);
            items[System.Array.IndexOf(prefabs, prefab)].Add(obj.transform);
        }

        public void NotifyItemDestroyed(Transform item)
        {
            foreach (var list in items)
                list.Remove(item);
            if (equippedItem != null && equippedItem.transform == item)
                equippedItem = null;
        }

        public void NotifyItemEquipped(EquipmentBase item)
        {
            equippedItem = item;
            activateEquipmentButton.NotifyItemEquipped(item);
        }

        /// <summary>
        /// The activate-equipment button's click. The button hears of an activation only once
        /// the item has taken it, which it does not while its install animation runs.
        /// </summary>
        public void ActivateEquippedItem()
        {
            if (equippedItem != null && equippedItem.Activate())
                activateEquipmentButton.NotifyItemActivated(equippedItem);
        }

        /// <summary>
        /// The run is over once the head's collision animation has played: the music stops and
        /// the main menu is loaded.
        /// </summary>
        public void DoPostCollision()
        {
            audioPlayer.StopMusic(AudioPlayer.MUSIC_GAMEPLAY);
            audioPlayer.StopMusic(AudioPlayer.MUSIC_SUGAR_RUSH);
            Application.LoadLevel("MainMenu");
        }
    }
}
