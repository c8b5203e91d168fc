/*
 * Builds request models for the types in PMS.Model.ThirdService.ZTE from an InfoBase. Each
 * converter creates the result and its Request. Only when model is non-null does it set every
 * field to string.Empty and attach the request; a null model returns a result whose request is not
 * assigned here. No field of model is read, so any non-null input gives the same blank request.
 */
using PMS.Model.ThirdService;
using PMS.Model.ThirdService.ZTE;

namespace ParkingLock.BLL.InfoPush.Common
{
    internal class ModelChange
    {
        #region 中兴平台

        internal static apigettoken ConvertToapigettoken(InfoBase model)
        {
            var result = new apigettoken();
            var request = new apigettoken.Request();

            if (model != null)
            {
                request.parkinglotname = string.Empty;
                request.password = string.Empty;
                request.parkinglotId = string.Empty;

                result.request = request;
            }

            return result;
        }

        internal static asyninfo ConvertToasyninfo(InfoBase model)
        {
            var result = new asyninfo();
            var request = new asyninfo.Request();

            if (model != null)
            {
                // elements is a single element object, not a collection, and its recordId is left
                // blank.
                var elements = new asyninfo.Request.element();
                elements.recordId = string.Empty;

                request.parkinglotId = string.Empty;
                request.token = string.Empty;
                request.elements = elements;

                result.request = request;
            }

            return result;
        }

        internal static baseinfo ConvertTobaseinfo(InfoBase model)
        {
            var result = new baseinfo();
            var request = new baseinfo.Request();

            if (model != null)
            {
                request.parkinglotId = string.Empty;
                request.token = string.Empty;
                result.request = request;
            }

            return result;
        }

        internal static handlepictures ConvertTohandlepictures(InfoBase model)
        {
            var result = new handlepictures();
            var request = new handlepictures.Request();

            if (model != null)
            {
                request.recordId = string.Empty;
                request.picture = string.Empty;
                request.parkinglotId = string.Empty;
                request.token = string.Empty;
                result.request = request;
            }

            return result;
        }

        #endregion
    }
}
