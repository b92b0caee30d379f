/*
 * Data holder that pairs a motor configuration number and a name, exposed as public properties,
 * with a ToolbitType value that is read and written only through a private method pair inside the
 * class.
 */
namespace CylaRen
{
    public  class ToolbitTypeConfig
    {

        private int motorConfiguration;

        private string name;

        private ToolbitType toolbitType;

        public int MotorConfiguration
        {
            get
            {
                return motorConfiguration;
            }
            set
            {
                motorConfiguration = value;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        private ToolbitType GetToolbitType()
        {
            return toolbitType;
        }

        private void SetToolbitType(ToolbitType value)
        {
            toolbitType = value;
        }
    }
}
