using FenleZo.Cola;
using UnityEngine;
using System.Collections.Generic;
using Abandoned.Cola;

namespace FenleZo.Abandoned.Puzzles
{
    /// <summary>
    /// Для разгадки головоломки нужно нажать на все правильные плитки, не задев неправильных.
    /// </summary>
    public class Htf01Puzzle : AbstractValue
    {
        public double value = 0;
        // Сюда сохраняем ID правильных плиток, которые уже нажали
        private Dictionary<int, bool> correctTiles;
        // Количество правильных плиток, которые надо правильно нажать, чтобы решить головоломку
        [Header("General")]
        public int correctTilesCount = 4;

        public override double Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
            }
        }

        private void Start()
        {
            correctTiles = new Dictionary<int, bool>();
            if (value != 1)
            {
                CheckResult();
            }
        }

        // Правильная плитка была нажата, id - её ID
        public void CorrectTilePressed(int id)
        {
            if (correctTiles.ContainsKey(id))
                return;
            correctTiles.Add(id, true);
            CheckResult();
        }

        // Неправильная плитка была нажата
        public void WrongTilePressed()
        {
            // Сбросить прогресс по числу правильно нажатых плиток
            correctTiles.Clear();
            CheckResult();
        }

        // Проверка числа правильно нажатых плиток
        private void CheckResult()
        {
            // Если их не меньше, чем требуется для решения головоломки, то
            // задать значению головоломки 1
            if (correctTiles.Keys.Count >= correctTilesCount)
            {
                value = 1;
            }
        }
    }
}
