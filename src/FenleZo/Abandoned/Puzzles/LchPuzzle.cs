/*
 * Lamp-and-number puzzle: a random secret from 5 to 20 sets how many lamps exist, each lamp's
 * state is read and set through counter, and the player enters a two-digit number that must equal
 * the secret. A wrong answer rolls a new secret and new lamps.
 */
using System.Collections.Generic;
using FenleZo.Cola;
using UnityEngine;
using Abandoned.Cola;

namespace FenleZo.Abandoned.Puzzles
{
    public class lchPuzzle : MonoBehaviour
    {
        [Header("General")]
        public ValueContainer counter;
        public AbstractValue solvedValue;
        public AbstractValue lampSwitch;

        [Header("Display")]
        public TextMesh numberLeft;
        public TextMesh numberRight;

        [Header("Puzzle data")]
        public int puzzleSecret;
        public int answer;

        private Dictionary<int, bool> lamps;
        private bool isLeftNum = false;

        private void Start()
        {
            lamps = new Dictionary<int, bool>();
            GeneratePuzzle();

            // Calling SetNumber twice, starting from the left column, shows 0 in both columns and
            // leaves the next digit going to the left.
            isLeftNum = true;
            SetNumber("0");
            SetNumber("0");
        }

        private void GeneratePuzzle()
        {
            // Меняем значение секрета от 5 до 20 включительно
            puzzleSecret = Random.Range(5, 21);

            // Сбрасываем контейнер текущей лампочки
            counter.value = 1;
            // The counter runs from 1 to the secret, matching the lamp keys below.
            counter.maxValue = puzzleSecret;

            // Включаем или выключаем каждую лампочку случайным образом
            lamps.Clear();
            for (int i = 1; i <= puzzleSecret; i++)
            {
                lamps.Add(i, Random.Range(0, 2) == 1 ? true : false);
            }
        }

        public void LampOn()
        {
            // Lamps are keyed 1 to puzzleSecret, so counter.value must stay in that range.
            lamps[(int)counter.value] = true;
        }

        public void LampOff()
        {
            lamps[(int)counter.value] = false;
        }

        // Проверяем какое состояние должно быть у текущей лампочки
        // Учитывается уже измененное состояние
        public void UpdateLamp()
        {
            lampSwitch.Value = lamps[(int)counter.value] ? 1 : 0;
        }

        // Нам пришло новое число
        // Перехватываем его и пишем в левую/правую колонку
        public void SetNumber(string num)
        {
            if (isLeftNum)
            {
                numberLeft.text = num;
            }
            else
            {
                numberRight.text = num;
            }

            isLeftNum = !isLeftNum;

            // The columns are tens and units: left 1 and right 7 give 17. Both texts must parse as
            // integers.
            answer = int.Parse(numberLeft.text) * 10 + int.Parse(numberRight.text);
        }


        public void CheckAnswer()
        {
            if (puzzleSecret == answer)
            {
                solvedValue.Value = 1;
            }
            else
            {
                solvedValue.Value = 0;
                GeneratePuzzle();
            }
        }
    }
}
