using FenleZo.Abandoned.Model.Managers;

namespace Abandoned.Cola
{
    public static class SaveValue
    {
        /// <summary>
        /// Hands the value to the scene's SavesManager; without one nothing is kept.
        /// </summary>
        public static void Fire(AbstractValue value)
        {
            SavesManager saves = Singleton<SavesManager>.Instance;
            if (saves)
            {
                saves.Save(value);
            }
        }
    }
}
