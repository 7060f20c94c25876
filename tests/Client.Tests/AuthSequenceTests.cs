/*
 * Checks AuthSequence's private StartSequence loop with recording steps in place of the program's
 * own. Each RecordingStep appends its name to the shared _ran list when DoWork runs, and the test
 * then compares that list and the menu bar's state. RunSequence builds the sequence on an inactive
 * object, sets the CrossBarComponent instance and the private serialized fields by reflection,
 * then runs the loop to its end with Drain, without any frame.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Assets.Scripts.Business.Auth;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Components.NavigationHelpers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The sign-in sequence runs its steps in order and, when every one reports None, opens the
    /// menu bar. The program's own steps stop at the licence, which the stand-in refuses
    /// (SignInJobTests), so steps written here stand for them.
    /// </summary>
    public class AuthSequenceTests
    {
        /// <summary>
        /// Shared by all steps of a test; the order of the names is the order in which DoWork was
        /// entered.
        /// </summary>
        private readonly List<string> _ran = new List<string>();

        [Fact]
        public void Sequence_RunsEveryStepInOrderAndOpensTheMenuBar()
        {
            var bar = RunSequence(Step("first", ConnectErrorEnum.None), Step("second", ConnectErrorEnum.None), Step("third", ConnectErrorEnum.None));

            Assert.Equal(new[] { "first", "second", "third" }, _ran);
            Assert.True(bar.IsOpenable());
        }

        private IAuthStep Step(string name, ConnectErrorEnum result)
        {
            return new RecordingStep(_ran, name, result);
        }

        /// <summary>
        /// Runs AuthSequence's own step loop on an inactive object, so no frame starts its Start.
        /// </summary>
        private CrossBarComponent RunSequence(params IAuthStep[] steps)
        {
            var root = new GameObject("auth");
            root.SetActive(false);
            var bar = root.AddComponent<CrossBarComponent>();
            // The static Instance is pointed at this bar, the one the assertion checks.
            typeof(CrossBarComponent).GetProperty("Instance").SetValue(null, bar);

            var sequence = root.AddComponent<AuthSequence>();
            var connect = new GameObject("connect");
            connect.transform.SetParent(root.transform);
            sequence.ConnectComponent = connect.AddComponent<Assets.Scripts.Components.Auth.ConnectComponent>();
            Fields.Set(sequence, "_statusText", root.AddComponent<Text>());
            Fields.Set(sequence, "_statusSlider", root.AddComponent<Slider>());
            Fields.Set(sequence, "_viewComponent", root.AddComponent<ViewComponent>());

            var run = (IEnumerator)typeof(AuthSequence).GetMethod("StartSequence", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(sequence, new object[] { new List<IAuthStep>(steps) });
            // With no coroutine runner, the loop and the enumerators it yields are stepped by
            // hand.
            Drain(run);
            return bar;
        }

        /// <summary>
        /// Runs a coroutine and each IEnumerator it yields depth first, as nested coroutines run: a
        /// yielded enumerator is pushed and finished before its parent resumes, and any other
        /// yielded value, such as null, is passed over. Example: a step that yields null and then
        /// ends takes two MoveNext calls before its parent continues.
        /// </summary>
        private static void Drain(IEnumerator routine)
        {
            var stack = new Stack<IEnumerator>();
            stack.Push(routine);
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                }
                else if (top.Current is IEnumerator nested)
                {
                    stack.Push(nested);
                }
            }
        }

        private class RecordingStep : IAuthStep
        {
            private readonly List<string> _ran;
            private readonly string _name;
            private readonly ConnectErrorEnum _result;

            public RecordingStep(List<string> ran, string name, ConnectErrorEnum result)
            {
                _ran = ran;
                _name = name;
                _result = result;
            }

            public string GetMessage(AuthSequenceContext context)
            {
                return _name;
            }

            public IEnumerator DoWork(AuthSequenceContext context)
            {
                _ran.Add(_name);
                yield return null;
                // Failed leaves CurrentConnectError as it was; any other result, None here, is
                // written to the context after the single yield.
                if (_result != ConnectErrorEnum.Failed)
                {
                    context.CurrentConnectError = _result;
                }
            }
        }
    }
}
