/*
 * Runs the game's console entry point end to end and checks what it prints. Console output is
 * captured into a StringWriter. The test then reads the first line, a skill line, the final HP
 * line and the outcome line.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests : HostTest
    {
        [Fact]
        public void StartProgramPlaysTheTestBattleToItsOutcome()
        {
            // Keeps the real writer so it can be restored afterwards.
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            int exitCode;
            try
            {
                exitCode = Start.Program.Main();
            }
            finally
            {
                // Restored in finally, so a Main that throws does not leave later tests writing
                // into this StringWriter.
                Console.SetOut(console);
            }

            var lines = output.ToString().Trim().Split(Environment.NewLine);
            Assert.Equal(0, exitCode);
            Assert.Equal("characterName.Hero start turn", lines[0]);
            Assert.Contains("skill.bite", lines);
            // lines[^2] is the second-to-last line. The regex allows any current HP but fixes each
            // unit's maximum at 60, 45, 40 and 50.
            Assert.Matches("^HP: characterName.Hero \\d+/60, characterName.Mage \\d+/45, characterName.Slime \\d+/40, characterName.Goblin \\d+/50$", lines[^2]);
            // Either outcome passes, so this only checks that the battle reaches an end, not who
            // wins.
            Assert.Contains(lines[^1], new[] { "Outcome: the players won.", "Outcome: the enemies won." });
            Assert.Empty(Host.Errors);
        }
    }
}
