// Stand-in for the Datalogic SDK's Com.Datalogic.Device.Configuration.BooleanProperty: one on/off setting.
namespace Com.Datalogic.Device.Configuration
{
    public class BooleanProperty
    {
        private bool _value;

        public BooleanProperty(bool value)
        {
            _value = value;
        }

        public bool Get() => _value;

        public void Set(bool value)
        {
            _value = value;
        }
    }
}
