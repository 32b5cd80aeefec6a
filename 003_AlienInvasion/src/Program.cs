using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using AlienInvasion.GameCore;

namespace AlienInvasion
{
    /// <summary>
    /// Before the game starts, every method in the WELTEVIA assembly is prepared ahead of time so
    /// gameplay does not pause to compile it.
    /// </summary>
    static class Program
    {
        /*
         * The main entry point for the game.
         */
        static void Main(string[] args)
        {
            // Prepare every method of the game ahead of time.
            foreach (Type type in Assembly.Load("WELTEVIA").GetTypes())
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // A method that cannot be prepared is skipped, so the loop carries on with the
                    // rest.
                    try
                    {
                        RuntimeHelpers.PrepareMethod(method.MethodHandle);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // Run the game.
            using (Game1 game = new Game1())
            {
                game.Run();
            }
        }
    }
}
