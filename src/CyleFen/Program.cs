/*
 * Reads a board of 'A', 'B' and '-' cells and the side to move from standard input, then picks a
 * move for that side and prints the board with the move applied; bad input prints "error" instead.
 * ReadInputMatrix parses and validates the text into the static matrix and charPlay. MoveMaker
 * lists candidate moves with MoveGenerator and starts one worker thread per processor. Each worker
 * claims candidates through the shared elementNumber counter, scores them by playing every
 * continuation to a full board in RecursionCheckMove, and keeps the best in bMove under locker.
 * After a sleep that caps total time near 700 ms, the process prints the board and exits, ending
 * any unfinished workers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace CyleFen
{
    class Program
    {
        static void Main(string[] args)
        {
            // The initial value is overwritten, since ReadInputMatrix assigns the out parameter
            // first.
            bool isValidInput = true;

            // Times input parsing so that MoveMaker can subtract it from the 700 ms budget.
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();

            ReadInputMatrix(out isValidInput);
            // On invalid input ReadInputMatrix has already printed "error", so Main returns
            // without searching.
            if (!isValidInput) return;

            stopWatch.Stop();

            MoveMaker((int)stopWatch.ElapsedMilliseconds);       
        }

        /// <summary>
        /// The first line holds two integers, the row length m and then the row count n; n rows
        /// follow.
        /// </summary>
        private static void ReadInputMatrix(out bool isValidInput)
        {
            isValidInput = true;
            int n = 0;
            int m = 0;
            string[] expectedRows;

            try
            {
                string str = Console.ReadLine();
                // Splitting on spaces and dropping empty entries tolerates repeated spaces. A line
                // with fewer than two tokens throws IndexOutOfRangeException, and a missing line
                // throws NullReferenceException; the catch below turns both into "error".
                string[] values = str.Split(new char[] { '\n', '\r', ' ' }, StringSplitOptions.RemoveEmptyEntries);

                // A failed parse leaves m or n at 0. With n at 0 no rows are read, and
                // IsValidInput later rejects the size.
                if (!(Int32.TryParse(values[0], out m)))
                {
                    isValidInput = false;
                }
                if (!(Int32.TryParse(values[1], out n)))
                {
                    isValidInput = false;
                }

                // A negative n throws here and lands in the catch, which prints "error"; a value
                // above 20 reads that many lines before validation rejects it.
                expectedRows = new string[n];

                for (int i = 0; i < n; i++)
                {
                    expectedRows[i] = Console.ReadLine();
                }

                // Validation runs only after all n rows are read, so a bad row still consumes the
                // rest of the input before failing.
                if (!IsValidInput(n, m, expectedRows))
                {
                    isValidInput = false;
                }

                // The line after the rows names the side to move, and only its first character is
                // used. A missing or blank line throws into the catch.
                string possibleMoveString = Console.ReadLine();
                string[] curOperation = possibleMoveString.Split(new char[] { '\n', '\r', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                charPlay = curOperation[0][0];
            }
            catch (Exception)
            {
                isValidInput = false;
                Console.WriteLine("error");
                return;
            }

            if (!isValidInput)
            {
                Console.WriteLine("error");
                return;
            }

            // Reached only for valid input, so every row has exactly m characters for FillMatrix
            // to index.
            FillMatrix(n, m, expectedRows);
        }

        /// <summary>
        /// Copies the validated rows into an n-by-m char array with the row index first. The array
        /// becomes the shared board that MoveMaker and the workers read.
        /// </summary>
        private static void FillMatrix(int n, int m, string[] expectedRows)
        {
            char[,] matrixInput = new char[n, m];

            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < m; j++)
                {
                    matrixInput[i, j] = expectedRows[i][j];
                }
            }
            matrix = matrixInput;
        }

        private static bool IsValidInput(int n, int m, string[] expectedRows)
        {
            // Both dimensions must be between 3 and 20 inclusive.
            if (n < 3 || n > 20)
            {
                return false;
            }

            if (m < 3 || m > 20)
            {
                return false;
            }

            for (int i = 0; i < n; i++)
            {
                // The length check comes before the character loop, so curRow[j] never indexes
                // past a short row. A null row from end of input throws here instead, and the
                // caller's catch reports it as "error".
                if (expectedRows[i].Length != m)
                {
                    return false;
                }

                for (int j = 0; j < m; j++)
                {
                    string curRow = expectedRows[i];
                    // Only 'A', 'B' and '-' (an empty cell) are accepted; lowercase letters or any
                    // other characters fail.
                    if (curRow[j] != 'A' && curRow[j] != 'B' && curRow[j] != '-')
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Generates charPlay's candidate moves, seeds bMove with the first one, and launches
        /// ProcessorCount workers to rate them. It then sleeps out the remaining budget and prints
        /// bMove. There are no candidates only when the board has no '-' cell, and then the process
        /// exits without printing anything.
        /// </summary>
        static void MoveMaker(int timeElapsed)
        {
            Stopwatch stopWatch2 = new Stopwatch();
            stopWatch2.Start();
            int threadCount = Environment.ProcessorCount;
            listWithAllElementsForRate = MoveGenerator(matrix, charPlay);

            if (listWithAllElementsForRate.Count > 0)
            {
                // Seeding with score 0 means a candidate replaces it only with a strictly positive
                // score. If every rating is 0, or none finishes in time, the first candidate is
                // printed.
                bMove = new BestMove(0, listWithAllElementsForRate[0]);
            }
            else
            {
                Environment.Exit(0);
            }

            // The threads are never joined; Environment.Exit below ends them even while they are
            // deep in a search.
            for (int i = 0; i < threadCount; i++)
            {
                Thread thread = new Thread(new ThreadStart(ThreadJob));
                thread.Start();
            }
            stopWatch2.Stop();
            // The sleep fills what remains of 700 ms after parsing and setup. For example, 40 ms
            // of reading plus 5 ms of setup gives a sleep of 655 ms. Math.Max clamps the value at
            // 0 once the budget is spent.
            Thread.Sleep((int)Math.Max(0, 700 - timeElapsed-stopWatch2.ElapsedMilliseconds));

            PrintMatrix();
            Environment.Exit(0);
            haveTime = false;     
        }

        /// <summary>
        /// Each pass claims the next unrated candidate and applies it for charPlay on a private
        /// copy of the board. It then enumerates every continuation with the opponent to move and
        /// turns the collected outcomes into a 0 to 100 score, which is compared against bMove.
        /// </summary>
        static void ThreadJob()
        {
            int curMoveScore;
            List<Coordinates> listOfCoord;
            char[,] matrixClone;
            List<float> scoreAfter;

            while (haveTime)
            {
                // Reading and incrementing elementNumber under locker hands each candidate index
                // to exactly one worker. Once the list is exhausted, the worker leaves the loop.
                lock (locker)
                {
                    if (elementNumber < listWithAllElementsForRate.Count)
                    {
                        listOfCoord = listWithAllElementsForRate[elementNumber];
                        elementNumber++;
                    }
                    else break;
                }

                // Each worker applies moves to its own clone, so the shared matrix is left
                // untouched while rating.
                matrixClone = (char[,])matrix.Clone();
                scoreAfter = new List<float>();

                foreach(var moveShape in listOfCoord)
                {
                    matrixClone[moveShape.Row, moveShape.Col] = charPlay;
                }

                // The opponent moves next. Any charPlay other than 'A' is treated as 'B', so its
                // opponent is 'A'.
                if (charPlay == 'A')
                {
                    RecursionCheckMove(matrixClone, 'B', scoreAfter);
                }
                else
                {
                    RecursionCheckMove(matrixClone, 'A', scoreAfter);
                }
                
                // scoreAfter is not empty here. Every branch of RecursionCheckMove ends at a full
                // board that appends one outcome, so MakeMoveScore divides by a nonzero count.
                curMoveScore = MakeMoveScore(scoreAfter);

                lock (locker)
                {
                    // Strictly greater keeps whichever candidate reached a tied score first, and
                    // which one that is depends on thread timing.
                    if (curMoveScore > bMove.moveScore )
                    {
                        bMove = new BestMove(curMoveScore, listOfCoord);
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search over every line of play from this board, alternating player and enemy
        /// until the board is full. Each full board appends one outcome from charPlay's side: 1 for
        /// a win, 0.5 for a draw, 0 for a loss. The matrix parameter shadows the static board. The
        /// tree grows with every branching, and process exit cuts off searches that are too large.
        /// </summary>
        static void RecursionCheckMove(char[,] matrix, char player, List<float> result)
        {
            List<List<Coordinates>> listAttMoves= MoveGenerator(matrix, player);

            // MoveGenerator returns no moves only when no '-' cell remains, because every empty
            // cell yields at least a single-cell move. So this is a finished board.
            if (listAttMoves.Count == 0)
            {
                int matrixCountA;
                int matrixCountB;
                MatrixCounter(matrix, out matrixCountA, out matrixCountB);
                // The player holding more cells wins. For example, 7 A against 5 B gives 1 when
                // charPlay is 'A' and 0 when it is 'B'.
                if (charPlay == 'A')
                {
                    if (matrixCountA > matrixCountB)
                    {
                        result.Add(1);
                    }
                    else if (matrixCountA == matrixCountB)
                    {
                        result.Add(0.5f);
                    }
                    else
                    {
                        result.Add(0);
                    }
                }
                else
                {
                    if (matrixCountA < matrixCountB)
                    {
                        result.Add(1);
                    }
                    else if (matrixCountA == matrixCountB)
                    {
                        result.Add(0.5f);
                    }
                    else
                    {
                        result.Add(0);
                    }
                }
                return;
            }
            

            char enemy;
            if (player == 'A')
            {
                enemy = 'B';
            }
            else
            {
                enemy = 'A';
            }

            foreach (List<Coordinates> moveListShape in listAttMoves)
            {
                // Each branch works on its own clone, so sibling moves all start from the same
                // board.
                char[,] matrixClone =(char[,]) matrix.Clone();

                foreach (var moveShape in moveListShape)
                {
                    matrixClone[moveShape.Row, moveShape.Col] = player;
                }


                RecursionCheckMove(matrixClone, enemy, result);
            }
            
        }

        /// <summary>
        /// Counts 'A' cells into A and every other cell into B. It is called only on boards with no
        /// '-' left, where every other cell is 'B'.
        /// </summary>
        static void MatrixCounter(char[,] matrix, out int A, out int B)
        {
            A = 0;
            B = 0;
            foreach(char cell in matrix)
            {
                if (cell=='A')
                {
                    A++;
                }
                else
                {
                    B++;
                }
            }
        }

        /// <summary>
        /// Averages the outcomes and scales to a percentage, truncating toward zero. Outcomes 1,
        /// 0.5 and 0 average 0.5 and give 50; outcomes 1, 1 and 0 give 66.
        /// </summary>
        private static int MakeMoveScore(List<float> list)
        {
            float a = 0;
            for (int i = 0; i < list.Count; i++)
            {
                a = a + list[i];
            }
            return (int)((a / list.Count) * 100);
        }

        /// <summary>
        /// Lists player's legal moves as sets of empty cells to fill, in three tiers: lines of
        /// three empty cells, then two-cell moves, then single cells. Only the highest non-empty
        /// tier is returned, so while any three-cell line exists, smaller moves are never searched.
        /// The matrix parameter shadows the static board.
        /// </summary>
        static List<List<Coordinates>> MoveGenerator(char[,] matrix, char player)
        {

            List<List<Coordinates>> HorizontalVerticalDiagonalMoves = new List<List<Coordinates>>();
            List<List<Coordinates>> Moves = new List<List<Coordinates>>();
            List<List<Coordinates>> alt = new List<List<Coordinates>>();
            for (byte i = 0; i < matrix.GetLength(0); i++)
            {
                for (byte j = 0; j < matrix.GetLength(1); j++)
                {
                    // Every pattern starts from an empty cell and looks only right, down,
                    // down-right or down-left, so each line is found once, from its upper or left
                    // end.
                    if (matrix[i, j] != '-') continue;


                    // Down-left line of three. Because matrix[i, j] is '-', equality with both
                    // other cells means all three are empty. The bounds j >= 2 and i < rows - 2
                    // keep every index inside the board.
                    if (j >= 2 && (i < matrix.GetLength(0) - 2))
                    {

                        if (matrix[i, j] == matrix[i + 1, j - 1] &&
                            matrix[i, j] == matrix[i + 2, j - 2])
                        {
                            HorizontalVerticalDiagonalMoves.Add(new List<Coordinates>
                            {
                                new Coordinates(i, j),
                                new Coordinates((byte)(i + 1), (byte)(j - 1)),
                                new Coordinates((byte)(i + 2), (byte)(j - 2))
                            });
                        }
                    }

                    if ((i < matrix.GetLength(0) - 2) && (j < matrix.GetLength(1) - 2))
                    {
                        if (matrix[i, j] == matrix[i + 1, j + 1] &&
                            matrix[i, j] == matrix[i + 2, j + 2])
                        {
                            HorizontalVerticalDiagonalMoves.Add(new List<Coordinates>
                            {
                                new Coordinates(i, j),
                                new Coordinates((byte)(i + 1), (byte)(j + 1)),
                                new Coordinates((byte)(i + 2), (byte)(j + 2))
                            });
                        }
                    }

                    // The vertical and horizontal triples follow the same equality rule, each with
                    // only the bound its direction needs.
                    if (i < matrix.GetLength(0) - 2)
                    {
                        if (matrix[i, j] == matrix[i + 1, j] &&
                            matrix[i, j] == matrix[i + 2, j])
                        {
                            HorizontalVerticalDiagonalMoves.Add(new List<Coordinates>
                            {
                                new Coordinates(i, j),
                                new Coordinates((byte)(i + 1), j),
                                new Coordinates((byte)(i + 2), j)
                            });
                        }
                    }

                    if (j < matrix.GetLength(1) - 2)
                    {

                        if (matrix[i, j] == matrix[i, j + 1] &&
                            matrix[i, j] == matrix[i, j + 2])
                        {
                            HorizontalVerticalDiagonalMoves.Add(new List<Coordinates>
                            {
                                new Coordinates(i, j),
                                new Coordinates(i, (byte)(j + 1)),
                                new Coordinates(i, (byte)(j + 2))
                            });
                        }
                    }

                    // Two adjacent empty cells, checked down-left, down, down-right and right,
                    // each found once from its upper or left cell.
                    if (j >= 1 && (i < matrix.GetLength(0) - 1))
                    {

                        if (matrix[i, j] == matrix[i + 1, j - 1])
                        {
                            Moves.Add(new List<Coordinates>
                            {
                                new Coordinates(i, j),
                                new Coordinates((byte)(i + 1), (byte)(j - 1))
                            });
                        }
                    }

                    if ((i < matrix.GetLength(0) - 1))
                    {

                        if (matrix[i, j] == matrix[i + 1, j])
                        {
                            Moves.Add(new List<Coordinates>
                            {
                                new Coordinates(i, j),
                                new Coordinates((byte)(i + 1), j)
                            });
                        }
                    }

                    if ((i < matrix.GetLength(0) - 1) && (j < matrix.GetLength(1) - 1))
                    {

                        if (matrix[i, j] == matrix[i + 1, j + 1])
                        {
                            Moves.Add(new List<Coordinates>
                            {
                                new Coordinates(i, j),
                                new Coordinates((byte)(i + 1), (byte)(j + 1))
                            });
                        }
                    }

                    if (j < matrix.GetLength(1) - 1)
                    {
                        if (matrix[i, j] == matrix[i, j + 1])
                        {
                            Moves.Add(new List<Coordinates>
                            {
                                new Coordinates(i, j),
                                new Coordinates(i, (byte)(j + 1))
                            });
                        }
                    }

                    // Gap moves are two empty cells two steps apart with player's own mark between
                    // them. For example, '-A-' in a row for player 'A' yields cells (i, j) and (i,
                    // j + 2), completing a line of three. These share the two-cell tier.
                    if ((j >= 2 && (i < matrix.GetLength(0) - 2)))
                    {

                        if (player == matrix[i + 1, j - 1] &&
                            matrix[i, j] == matrix[i + 2, j - 2])
                        {
                            Moves.Add(new List<Coordinates>
                            {
                                new Coordinates(i, j),
                                new Coordinates((byte)(i + 2), (byte)(j - 2))
                            });
                        }
                    }

                    if (i < matrix.GetLength(0) - 2)
                    {
                        if (player == matrix[i + 1, j] &&
                            matrix[i, j] == matrix[i + 2, j])
                        {
                            Moves.Add(new List<Coordinates>
                            {
                                new Coordinates(i, j),
                                new Coordinates((byte)(i + 2), j)
                            });
                        }
                    }

                    if ((i < matrix.GetLength(0) - 2) && (j < matrix.GetLength(1) - 2))
                    {
                        if (player == matrix[i + 1, j + 1] &&
                            matrix[i, j] == matrix[i + 2, j + 2])
                        {
                            Moves.Add(new List<Coordinates>
                            {
                                new Coordinates(i, j),
                                new Coordinates((byte)(i + 2), (byte)(j + 2))
                            });
                        }
                    }

                    if (j < matrix.GetLength(1) - 2)
                    {
                        if (player == matrix[i, j + 1] &&
                            matrix[i, j] == matrix[i, j + 2])
                        {
                            Moves.Add(new List<Coordinates>
                            {
                                new Coordinates(i, j),
                                new Coordinates(i, (byte)(j + 2))
                            });
                        }
                    }

                    // Every empty cell is also a single-cell move, but these are used only when no
                    // larger move exists.
                    alt.Add(new List<Coordinates>
                    {
                        new Coordinates(i, j)
                    });

                }

            }

            if (HorizontalVerticalDiagonalMoves.Count > 0)
            {
                return HorizontalVerticalDiagonalMoves;
            }
            if (Moves.Count > 0)
            {
                return Moves;
            }
            return alt;

            
        }



        /// <summary>
        /// Writes bMove's cells into the shared board as charPlay, then prints one line per row
        /// with no separators.
        /// </summary>
        static void PrintMatrix()
        {
            foreach(var c in bMove.listOfCoord)
            {
                matrix[c.Row, c.Col] = charPlay;
            }

            for (int i = 0; i < matrix.GetLength(0); i++)
            {
                for (int j = 0; j < matrix.GetLength(1); j++)
                {
                    Console.Write(matrix[i, j]);
                }
                Console.WriteLine();
            }
        }

        /// <summary>
        /// Side to move, taken from the first character of the last input line. Every outcome is
        /// also scored from this side.
        /// </summary>
        static char charPlay;
        /// <summary>
        /// Board indexed as rows by columns. FillMatrix writes it, and workers only clone it until
        /// PrintMatrix applies the chosen move.
        /// </summary>
        static char[,] matrix;
        /// <summary>
        /// Candidate moves for charPlay, fixed before the workers start; the workers index into it
        /// through elementNumber.
        /// </summary>
        static List<List<Coordinates>> listWithAllElementsForRate;
        /// <summary>
        /// Best candidate so far, read and replaced by the workers under locker.
        /// </summary>
        static BestMove bMove;
        static readonly object locker = new object();
        /// <summary>
        /// Index of the next candidate to rate. It is shared by all workers and changed only under
        /// locker.
        /// </summary>
        static int elementNumber = 0;
        /// <summary>
        /// Workers check this before claiming each candidate. They also stop once elementNumber
        /// reaches the end of the list.
        /// </summary>
        static bool haveTime = true;
    }
}
