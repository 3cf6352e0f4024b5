namespace Carroms2
{
    // The board and game state that GamePage reads and writes
    public class GameInfo
    {
        public bool gameOver;
        public bool boardOver;
        public int totalBoards;
        public string boardWinner = string.Empty;
        public string gameWinner = string.Empty;
        public int boardWhiteScore;
        public int boardBlackScore;
        public int totalWhiteScore;
        public int totalBlackScore;
    }
}
