/*
 * Passes parameter-filling data to the registered path-rule callback, then always answers with
 * "esem_param_filling_result". The answer is "failure" when there is no callback or the callback
 * returns false; the task's result is whether the answer was sent.
 */
namespace Tizen.Uix.Bixby
{
    internal class ParameterFillingTask : TaskBase
    {
        public ParameterFillingTask(ParameterFilling parameterFilling) : base(parameterFilling) { }

        protected override bool RunInternal()
        {
            bool fillingResult = false;
            IPathRuleCallback callback = PathRuleClientImpl.Instance.PathRuleCallback;
            if (callback != null)
            {
                fillingResult = callback.OnParameterFillingReceived(GetData() as ParameterFilling);
            }

            return PathRuleClientImpl.Instance.SendCommand(new ExecutionResultCommand("esem_param_filling_result", fillingResult ? "success" : "failure"));
        }
    }
}
