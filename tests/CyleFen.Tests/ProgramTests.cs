/*
 * Tests the program end to end by launching the built CyleFen.dll in its own dotnet process,
 * writing a board as text to its standard input and checking what it prints and its exit code.
 * Each input gives the column count and row count, that many rows of cells, then a player letter.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace CyleFen.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// Runs the built program as a user does: the board on standard input, the answer on
        /// standard output.
        /// </summary>
        private static (string output, int exitCode) Run(string input)
        {
            // Both streams must be redirected, and UseShellExecute must be false for redirection
            // to work.
            var startInfo = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "CyleFen.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            using (var process = Process.Start(startInfo))
            {
                process.StandardInput.Write(input);
                // Closing standard input marks the end of the board, so the program's reading can
                // finish.
                process.StandardInput.Close();
                // Output is read to the end before waiting, so a full output buffer cannot stall
                // the child process.
                string output = process.StandardOutput.ReadToEnd();
                // If the program has not exited within 60 seconds, the test fails.
                Assert.True(process.WaitForExit(60000));
                return (output, process.ExitCode);
            }
        }

        [Theory]
        [InlineData("4 3\nA-B-\n--B-\nA---\nA\n", "A-B-\n--B-\nAAAA\n")]
        [InlineData("4 3\nAA--\nB--B\nAAB-\nB\n", "AAB-\nB-BB\nAAB-\n")]
        [InlineData("3 3\n-A-\nBAB\nABA\nA\n", "AAA\nBAB\nABA\n")]
        [InlineData("5 3\n-AAB-\nABABB\nAB-BA\nA\n", "-AAB-\nABABB\nABABA\n")]
        public void PrintsTheBoardAfterTheBestMove(string input, string expected)
        {
            Assert.Equal((expected, 0), Run(input));
        }

        [Theory]
        [InlineData("3 2\nAAA\nAAA\nA\n")]
        [InlineData("2 3\nAA\nAA\nAA\nA\n")]
        [InlineData("3 3\nAAA\nAXA\nAAA\nA\n")]
        [InlineData("3 3\nAAA\nAAAA\nAAA\nA\n")]
        [InlineData("x 3\nAAA\nAAA\nAAA\nA\n")]
        [InlineData("")]
        public void BadInputPrintsError(string input)
        {
            // Only the text is checked here, not the exit code.
            Assert.Equal("error\n", Run(input).output);
        }

        [Fact]
        public void FullBoardPrintsNothing()
        {
            // A board with no '-' cells prints nothing and still exits with 0.
            Assert.Equal(("", 0), Run("3 3\nAAB\nBBA\nABA\nA\n"));
        }

        [Fact]
        public void LargeBoardStillGetsAThreeCellMoveInTime()
        {
            string emptyRow = new string('-', 20);
            string input = "20 20\n" + string.Concat(Enumerable.Repeat(emptyRow + "\n", 20)) + "B\n";

            string[] rows = Run(input).output.Split('\n', StringSplitOptions.RemoveEmptyEntries);

            Assert.Equal(20, rows.Length);
            var placed = new List<(int row, int col)>();
            for (int i = 0; i < 20; i++)
            {
                Assert.Equal(20, rows[i].Length);
                for (int j = 0; j < 20; j++)
                {
                    if (rows[i][j] != '-')
                    {
                        Assert.Equal('B', rows[i][j]);
                        placed.Add((i, j));
                    }
                }
            }
            // Cells were collected in row-major order, so the first-to-second step can only be
            // right, down, down-right or down-left.
            Assert.Equal(3, placed.Count);
            var step = (placed[1].row - placed[0].row, placed[1].col - placed[0].col);
            Assert.Contains(step, new[] { (0, 1), (1, 0), (1, 1), (1, -1) });
            // A matching second step puts the three cells in one straight, unbroken line.
            Assert.Equal(step, (placed[2].row - placed[1].row, placed[2].col - placed[1].col));
        }
    }
}
