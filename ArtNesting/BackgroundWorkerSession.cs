using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;

// Carried over from InternalUtilities.cs, which stays out of the build for its packer-made EmbeddedAssemblyResolver (README).
internal sealed class BackgroundWorkerSession
{
    private BackgroundWorker backgroundWorker1;
    private bool CompleteNesting;

    public BackgroundWorkerSession(BackgroundWorker worker, bool completeNesting)
    {
        backgroundWorker1 = worker;
        CompleteNesting = completeNesting;
    }

    public BackgroundWorker GetWorker()
    {
        return this.backgroundWorker1;
    }

    /// <summary>
    /// Returns the flag given to the constructor; it does not ask the worker.
    /// </summary>
    public bool IsRunning()
    {
        return this.CompleteNesting;
    }
}
