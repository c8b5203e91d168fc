/*
 * Empty class with only a parameterless constructor and no state.
 */
using ParkingLock.BLL.InfoPush.Common;
using PMS.Model.ThirdService;

namespace CommunicationThirdService.PushTargetType.TypeOperate
{
    class PushInfoBase
    {
        public PushInfoBase()
        {
        }
    }
}
