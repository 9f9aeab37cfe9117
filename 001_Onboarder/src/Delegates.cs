/*
 * Declares callback signatures taking an object array, one object, nothing, or progress values.
 */
namespace Onboarder
{
    public delegate void ParamArrayDelegate(object[] paramArray);
    public delegate void ParamDelegate(object paramArray);
    public delegate void SimpleDelegate();
    public delegate void ProgressDelegate(int item, double current);
}
