using UnityEngine;

namespace MyBH
{
    /// <summary>
    /// Shared scene services: RefreshCurrency updates every coin display after the balance changes.
    /// </summary>
    public class Common : MonoBehaviour
    {
        public static Common instance;

        void Awake()
        {
            instance = this;
        }

        public void RefreshCurrency()
        {
            foreach (var c in FindObjectsOfType<GameCurrency>())
            {
                c.UpdateAmount();
            }
        }
    }
}
