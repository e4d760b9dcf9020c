/*
 * Holds the game state and kill count; Awake, run when the component is added, stores it as the
 * static instance.
 */
using UnityEngine;

namespace lansaLor
{
    public class GameManager : MonoBehaviour
    {
        public static GameManager instance;

        public GameState gameState = GameState.Playing;

        public int terroristKills = 0;

        void Awake()
        {
            instance = this;
        }

        public void updateTerroristKills()
        {
            terroristKills++;
        }
    }
}
