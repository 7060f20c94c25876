/*
 * Collects browsing error messages in a static set and later shows them together as one error
 * notification. Callers queue messages through the PrepareErrorMessageIfNeeded overloads, which
 * turn text codes, numbers, BrowsingError values and exceptions into localized or exception text.
 * DisplayAllErrorMessages shows the queued messages and clears them, while ClearErrorMessages
 * drops them without showing them. The set is shared by all callers, and an identical message is
 * kept only once.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components;

namespace Assets.Scripts.Helpers.BrowsingHelpers
{
    public static class BrowsingErrorMessage
    {
        #region PRIVATES

        static readonly HashSet<string> ErrorMessages = new HashSet<string>();

        #endregion

         /// <summary>
         /// Joins the queued messages one per line, in HashSet enumeration order, which need not
         /// match the order they were queued. When the set is empty, no notification is shown.
         /// </summary>
         public static void DisplayAllErrorMessages()
       {
            if (!ErrorMessages.Any())
            {
                return;
            }

            NotificatorComponent.Instance.Show(string.Join(Environment.NewLine, ErrorMessages.ToArray()),
                NotificationType.Error);
            ErrorMessages.Clear();
        }

        public static void ClearErrorMessages()
        {
            ErrorMessages.Clear();
        }

        /// <summary>
        /// Text that does not parse becomes -1. For example, "abc" becomes -1 and then the
        /// unknown-error message, unless -1 is a defined BrowsingError.
        /// </summary>
        public static void PrepareErrorMessageIfNeeded(string errorCode)
        {
            if (int.TryParse(errorCode, out int errorCodeParse))
            {
                PrepareErrorMessageIfNeeded(errorCodeParse);
            }
            else
            {
                PrepareErrorMessageIfNeeded(-1);
            }
        }

        /// <summary>
        /// A number that is not a BrowsingError value gives the translated unknown-error text with
        /// the code appended, for example "&lt;unknown text&gt; (42)" for 42.
        /// </summary>
        public static void PrepareErrorMessageIfNeeded(int errorCode)
        {
            if (Enum.IsDefined(typeof(BrowsingError), errorCode))
            {
                PrepareErrorMessageIfNeeded((BrowsingError) errorCode);
            }
            else
            {
                var message = String.Format(
                    LocalizationComponent.TranslateText("BrowsingError.Unknow") + " ({0})",
                    errorCode);
                ErrorMessages.Add(message);
            }
        }

        /// <summary>
        /// The translation key is "BrowsingError." followed by the enum member name.
        /// </summary>
        public static void PrepareErrorMessageIfNeeded(BrowsingError answer)
        {
            var message = LocalizationComponent.TranslateText("BrowsingError." + answer.ToString());
            ErrorMessages.Add(message);
        }


        public static void PrepareErrorMessageIfNeeded(Win32Exception exception)
        {
            if (exception == null)
                return;

            // Leading and trailing carriage returns and line feeds are trimmed, so the message
            // does not add blank lines to the joined notification.
            ErrorMessages.Add(exception.Message.Trim('\r', '\n'));
        }

        /// <summary>
        /// Win32Exception and BrowsingException are routed to their own overloads. Any other
        /// exception is formatted into the unknown-error text through its ToString, which includes
        /// the type and stack trace.
        /// </summary>
        public static void PrepareErrorMessageIfNeeded(Exception exception)
        {
            if (exception == null)
                return;


            var error = exception as Win32Exception;
            if (error != null)
            {
                PrepareErrorMessageIfNeeded(error);
                return;
            }

            var browsingException = exception as BrowsingException;
            if (browsingException != null)
            {
                PrepareErrorMessageIfNeeded(browsingException.BrowsingError);
                return;
            }

            var message = String.Format(
                LocalizationComponent.TranslateText("BrowsingError.Unknow") +
                " ({0})", exception);
            ErrorMessages.Add(message);
        }
    }


    /// <summary>
    /// Carries a BrowsingError so that PrepareErrorMessageIfNeeded(Exception) can report the
    /// matching localized message. The base Exception message is left at its default.
    /// </summary>
    public class BrowsingException : Exception
    {
        public BrowsingException(BrowsingError error)
        {
            BrowsingError = error;
        }

        public BrowsingError BrowsingError { get; set; }
    }
}
