/*
 * Runs a handler inside a named Revit transaction through the Transaction extension. A
 * DelegateFailuresPreprocessor is attached that calls onFailed when failures occur, deletes
 * warnings, resolves what it can, and chooses whether Revit commits, continues normal failure
 * processing or waits for the user. The two overloads differ in how they decide: one inspects each
 * message and honours a list of intercepted descriptions, and the other acts only on the highest
 * severity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.FailuresPreprocessors;
using Braletor.Galrovio.Revit.Options;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Extensions {
  internal static class DocumentExtensions {
    #region Public Static Functions
    /// <summary>
    /// onFailed is invoked without a null check, so it must be non-null whenever failures occur. A
    /// null interceptMessages makes the Contains test yield null, which is not true, so no message
    /// is intercepted.
    /// </summary>
    public static void QuietTransaction(this Document document, Action handler, string transactionName, Action onFailed, List<string> interceptMessages) {
      document.Transaction(()=> { handler.Invoke(); }, new TransactionOptions(transactionName, new DelegateFailuresPreprocessor( accessor => {
        var failureMessages = accessor.GetFailureMessages();
        if (failureMessages.Any()) {
          onFailed.Invoke();
          var result      = true;
          var intercepted = false;
          foreach (var failureMessage in failureMessages) {
            // Messages whose description text is listed are left untouched. Warnings are deleted,
            // resolvable failures get their default resolution, and any other message marks the
            // result as failed.
            if (interceptMessages?.Contains(failureMessage.GetDescriptionText()) == true) {
              if (intercepted == false) {
                intercepted = true;
              }
            }
            else if (failureMessage.GetSeverity() == FailureSeverity.Warning) {
              accessor.DeleteWarning(failureMessage);
            }
            else if (failureMessage.HasResolutions()) {
              accessor.ResolveFailure(failureMessage);
            }
            else {
              result = false;
            }
          }
          // An intercepted message overrides everything else. For example, one intercepted message
          // plus one unresolvable error still returns Continue, so Revit's normal failure
          // processing sees the untouched messages.
          if (intercepted) {
            return FailureProcessingResult.Continue;
          }
          return result
            ? FailureProcessingResult.ProceedWithCommit
            : FailureProcessingResult.WaitForUserInput;
        }
        // With no failure messages, onFailed is not called and processing continues normally.
        return FailureProcessingResult.Continue;
      })));
    }
    public static void QuietTransaction(this Document document, Action handler, string transactionName, Action onFailed) {
      document.Transaction(() => { handler.Invoke(); }, new TransactionOptions(transactionName, new DelegateFailuresPreprocessor(accessor => {
        // GetSeverity reports the highest severity among the current failures. Warning deletes all
        // warnings and Error resolves every error, and both then commit. DocumentCorruption waits
        // for the user, and None continues without calling onFailed.
        switch (accessor.GetSeverity()) {
          case FailureSeverity.Warning:
            onFailed?.Invoke();
            accessor.DeleteAllWarnings();
            return FailureProcessingResult.ProceedWithCommit;
          case FailureSeverity.Error:
            onFailed?.Invoke();
            accessor.ResolveFailures(accessor.GetFailureMessages(FailureSeverity.Error));
            return FailureProcessingResult.ProceedWithCommit;
          case FailureSeverity.DocumentCorruption: {
            onFailed?.Invoke();
            return FailureProcessingResult.WaitForUserInput;
          }
          default:
            return FailureProcessingResult.Continue;
        }
      })));
    }
    #endregion Public Static Functions
  }
}
