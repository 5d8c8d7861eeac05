/*
 * Example menu page with a product text field and a button that calls FB.Canvas.Pay. The call
 * passes the typed product, the action "purchaseitem", a quantity of 1 and null for the other
 * optional arguments. HandleResult receives the result.
 */
namespace Facebook.Unity.Example
{
    using UnityEngine;

    internal class Pay : MenuBase
    {
        private string payProduct = string.Empty;

        protected override void GetGui()
        {
            LabelAndTextField("Product: ", ref this.payProduct);
            if (Button("Call Pay"))
            {
                this.CallFBPay();
            }
            GUILayout.Space(10);
        }

        private void CallFBPay()
        {
            FacebookDelegate<IPayResult> callback = new FacebookDelegate<IPayResult>(HandleResult);
            FB.Canvas.Pay(
                this.payProduct,
                "purchaseitem",
                1,
                null,
                null,
                null,
                null,
                null,
                callback);
        }
    }
}
