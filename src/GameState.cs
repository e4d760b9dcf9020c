/*
 * The three states a game can be in, read from GameManager.
 */
namespace lansaLor
{
    public enum GameState
    {
        Playing, Completed, Failed
    }
}
