/*
 * Declares a logging contract with two nullable, settable logger factories and a call that
 * initializes remote logging.
 */
using Dial.Infrastructure.Logging;
using Dial.Infrastructure.Logging.RemoteLogging;
using System;

namespace Dial.PlugIns.Standard.Offline.Abstractions.Controller;

public interface ILoggingController
{
     /// <summary>
     /// Either factory may be null until a value is assigned.
     /// </summary>
     ApiLoggerFactory? ApiLoggerFactory { get; set; }
    ILoggerFactory? Factory { get; set; }

    void InitializeRemoteLogger(string manufacturerName, Guid setupGuid);
    
}
