using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using PixelEngine;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Alone.Tests
{
    /// <summary>
    /// Starts the game once for all tests, as the phone does: through the launcher stand-in, on a
    /// thread of its own that then runs the game loop. Tests run their checks on that thread, between
    /// two frames, with OnGameThread.
    /// </summary>
    public class GameHost : IDisposable
    {
        private static readonly MethodInfo blockOnUIThread = typeof(Microsoft.Xna.Framework.Game).Assembly
            .GetType("Microsoft.Xna.Framework.Threading")
            .GetMethod("BlockOnUIThread", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, new[] { typeof(Action) });

        private readonly Thread gameThread;
        private Exception launchException;

        public GameHost()
        {
            gameThread = new Thread(() =>
            {
                try
                {
                    Launcher.Launch();
                }
                catch (Exception e)
                {
                    launchException = e;
                }
            });
            gameThread.IsBackground = true;
            gameThread.Start();

            WaitUntil(() => PixGame.Instance != null && PixGame.Instance.CurrentGameState != null, 60);
        }

        /// <summary>
        /// Runs the action on the game's thread between two frames and waits for it.
        /// </summary>
        public void OnGameThread(Action action)
        {
            Exception thrown = null;
            var run = Task.Run(() => blockOnUIThread.Invoke(null, new object[] { (Action)(() =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    thrown = e;
                }
            }) }));
            while (!run.Wait(100))
            {
                CheckGameRunning();
            }

            if (thrown != null)
            {
                throw new Exception("On the game thread: " + thrown.Message, thrown);
            }
        }

        public T OnGameThread<T>(Func<T> func)
        {
            T result = default(T);
            OnGameThread(() => { result = func(); });
            return result;
        }

        /// <summary>
        /// Lets the game run until the condition, checked on its thread, holds.
        /// </summary>
        public void WaitUntil(Func<bool> condition, double seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (true)
            {
                CheckGameRunning();

                if (PixGame.Instance != null && PixGame.Instance.CurrentGameState != null && OnGameThread(condition))
                {
                    return;
                }

                if (DateTime.Now > end)
                {
                    throw new TimeoutException("The game did not get there in " + seconds + " s");
                }

                Thread.Sleep(20);
            }
        }

        private void CheckGameRunning()
        {
            if (!gameThread.IsAlive)
            {
                throw new Exception("The game stopped: " + launchException, launchException);
            }
        }

        public void Dispose()
        {
            OnGameThread(() => PixGame.Instance.Exit());
            gameThread.Join(10000);
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameHost>
    {
    }
}
