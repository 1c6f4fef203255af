namespace Abandoned.Cola
{
    /// <summary>
    /// Toggle: Value is 0 or 1, each Interact flips it.
    /// </summary>
    public class Button : AbstractInteractable
    {
        public double value;

        public override double Value
        {
            get { return value; }
            set { this.value = value > 0 ? 1 : 0; }
        }

        public override void Interact()
        {
            Value = value > 0 ? 0 : 1;
        }
    }
}
