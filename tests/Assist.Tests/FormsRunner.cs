using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Assist;
using Xunit;

// Forms are global to the process: tests that show them must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class FormsRunner
{
    /// <summary>
    /// Runs act, which may show modal forms. A timer closes each message box that opens and,
    /// while none is open, runs the next step. Gives the number of message boxes closed.
    /// </summary>
    internal static int Run(Action act, params Action[] steps)
    {
        // Both counters live across ticks; next indexes the step that runs once no box is open.
        int boxes = 0, next = 0;
        // A Forms timer ticks only while a message loop runs, here the modal loop of a form that
        // act shows.
        var timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += (sender, e) =>
        {
            // Forms of type DlgSynergyType stay open so steps can act on them; every other open
            // form counts as a message box.
            var open = Application.OpenForms.Cast<Form>().Where(f => !(f is DlgSynergyType)).ToList();
            open.ForEach(f => f.Close());
            boxes += open.Count;
            if (open.Count == 0 && next < steps.Length)
            {
                // Posted, so that a message box that the step shows does not hold up this timer.
                SynchronizationContext.Current.Post(step => ((Action)step)(), steps[next++]);
            }
        };
        timer.Start();
        try
        {
            act();
        }
        finally
        {
            // Stops the timer even when act throws, so no tick from this run reaches a later test.
            timer.Dispose();
        }
        return boxes;
    }
}
