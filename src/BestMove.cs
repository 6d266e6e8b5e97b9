/*
 * Pairs a candidate move's percentage score with the list of cells that move fills.
 */
using System.Collections.Generic;

struct BestMove
{
    public int moveScore;
    public List<Coordinates> listOfCoord;

    public BestMove(int score, List<Coordinates> list)
    {
        moveScore = score;
        listOfCoord = list;
    }
}
