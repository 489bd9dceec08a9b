/*
 * Polled interval timer: ShouldExecute turns true once more than Interval milliseconds pass after
 * the last Reset, or when set true, and Reset restarts the wait.
 */
using System;

namespace ExitGames.Client.DemoParticle
{
    public class TimeKeeper
    {
        private bool shouldExecute;
        private int lastExecutionTime = Environment.TickCount;
        
        public TimeKeeper(int interval)
        {
            this.IsEnabled = true;
            this.Interval = interval;
        }

        public int Interval { get; set; }
        
        public bool IsEnabled { get; set; }
        
        public bool ShouldExecute
        {
            get 
            {
                // Example: Interval 100, Reset at tick 5000; at 5100 this is false, at 5101 true.
                // IsEnabled false makes it false regardless.
                return this.IsEnabled && (this.shouldExecute || Environment.TickCount - this.lastExecutionTime > this.Interval); 
            }
            
            set
            {
                this.shouldExecute = value; 
            }
        }

        public void Reset()
        {
            this.shouldExecute = false;
            this.lastExecutionTime = Environment.TickCount;
        }
    }
}
