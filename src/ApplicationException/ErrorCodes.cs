namespace Biding.Database.ApplicationException
{
    /// <summary>
    /// Error Codes.
    /// </summary>
    public class ErrorCodes
    {
        /// <summary>
        /// Gets  Parameter can't be null.
        /// </summary>
        public static ErrorCode PARAMETER_NULL => new ErrorCode("1000000", "Parameter cannot be empty");

        /// <summary>
        /// Gets Data Already Exist.
        /// </summary>
        public static ErrorCode ALREADY_EXIST => new ErrorCode("1000001", "Data already exist");

        /// <summary>
        /// Gets Data Not found.
        /// </summary>
        public static ErrorCode NOT_FOUND => new ErrorCode("1000002", "Data not found");

        /// <summary>
        /// Gets Id Is empty.
        /// </summary>
        public static ErrorCode ID_IS_EMPTY => new ErrorCode("1000003", "The id cannot be empty");

        /// <summary>
        /// Gets Advertiser not found.
        /// </summary>
        public static ErrorCode ADVERTISER_NOT_FOUND => new ErrorCode("1000004", "Advertiser not found");

        /// <summary>
        /// Gets Company not found.
        /// </summary>
        public static ErrorCode COMPANY_NOT_FOUND => new ErrorCode("1000005", "Company not found");

        /// <summary>
        /// Gets The company of the advertiser not found.
        /// </summary>
        public static ErrorCode ADVERTISER_COMPANY_NOT_FOUND => new ErrorCode(
            "1000006",
            "The company of the advertiser not found, please contact technical support");

        /// <summary>
        /// Gets Error during advertiser creation.
        /// </summary>
        public static ErrorCode ADVERTISER_CREATION => new ErrorCode("1000007", "Error during advertiser creation");

        /// <summary>
        /// Gets Error during bidder creation.
        /// </summary>
        public static ErrorCode BIDDER_CREATION => new ErrorCode("1000008", "Error during bidder creation");

        /// <summary>
        /// Gets The company of the bidder not found.
        /// </summary>
        public static ErrorCode BIDDER_COMPANY_NOT_FOUND => new ErrorCode(
            "1000009",
            "The company of the bidder not found, please contact technical support");

        /// <summary>
        /// Gets The company of the publisher not found.
        /// </summary>
        public static ErrorCode PUBLISHER_COMPANY_NOT_FOUND => new ErrorCode(
            "1000010",
            "The company of the publisher not found, please contact technical support");

        /// <summary>
        /// Gets Error during advertiser edit.
        /// </summary>
        public static ErrorCode ADVERTISER_UPDATE => new ErrorCode("1000011", "Error during advertiser update");

        /// <summary>
        /// Gets Error during advertiser delete.
        /// </summary>
        public static ErrorCode ADVERTISER_DELETE => new ErrorCode("1000012", "Error during advertiser delete");

        /// <summary>
        /// Gets Error during save changes.
        /// </summary>
        public static ErrorCode DB_SAVE_CHANGE => new ErrorCode("1000013", "Error during save changes");

        /// <summary>
        /// Gets  DB invalid parameters.
        /// </summary>
        public static ErrorCode DB_NOT_VALID_PARAMETER => new ErrorCode("1000014", "Parameter not valid");

        /// <summary>
        /// Gets  Can't Delete.
        /// </summary>
        public static ErrorCode CANT_DELETE => new ErrorCode("1000015", "Delete failed");

        /// <summary>
        /// Gets  Update Failed.
        /// </summary>
        public static ErrorCode UPDATE_FAILED => new ErrorCode("1000016", "Update failed");

        /// <summary>
        /// Gets  Save Failed.
        /// </summary>
        public static ErrorCode SAVE_FAILED => new ErrorCode("1000016", "Save failed");

        /// <summary>
        /// Gets Bidder not found.
        /// </summary>
        public static ErrorCode BIDDER_NOT_FOUND => new ErrorCode("1000017", "Bidder not found");

        /// <summary>
        /// Gets Format not found.
        /// </summary>
        public static ErrorCode FORMAT_NOT_FOUND => new ErrorCode("1000018", "Format not found");

        /// <summary>
        /// Gets Site not found.
        /// </summary>
        public static ErrorCode SITE_NOT_FOUND => new ErrorCode("1000019", "Site not found");

        /// <summary>
        /// Gets Id IdThegalnorelVisitorFormat Not Exist.
        /// </summary>
        public static ErrorCode THEGALNORELVISITORFORMATID_NOTEXIST => new ErrorCode(
            "1000020",
            "The brivavex format name id not exist");

        /// <summary>
        /// Gets Id GarraVo category Not Exist.
        /// </summary>
        public static ErrorCode ID_GARRAVO_CATEGORY_NOTEXIST => new ErrorCode(
            "1000021",
            "The brivavex category id not exist");

        /// <summary>
        /// Gets User's mail is empty.
        /// </summary>
        public static ErrorCode EMPTY_USER_MAIL => new ErrorCode("1000022", "User's mail is empty");

        /// <summary>
        /// Gets User's password is empty.
        /// </summary>
        public static ErrorCode EMPTY_USER_PASSWORD => new ErrorCode("1000023", "User's password is empty");

        /// <summary>
        /// Identity Error.
        /// </summary>
        /// <param name="identityMessage">Identity Message.</param>
        /// <returns>Identity Error Message param.</returns>
        public static ErrorCode IDENTITY_ERROR(string identityMessage)
        {
            // Every Identity failure shares code 1000024, and only the message text tells them
            // apart; the text is whatever the caller passes, so null gives a null Message. Like
            // the properties above, this builds a new ErrorCode on each call. Two reads of the
            // same entry are therefore never the same reference, so compare errors by Code rather
            // than by identity. Since ErrorCode has no setters, these fresh instances can't be
            // changed by one caller and seen by another. Codes are seven-digit strings in a single
            // 10000xx series; a new entry should take the next unused number so handlers that
            // switch on Code stay unambiguous.
            return new ErrorCode("1000024", identityMessage);
        }

        /// <summary>
        /// Gets  New Password not matching.
        /// </summary>
        public static ErrorCode USER_NEW_PASSWORD_NOT_MATCHING =>
            new ErrorCode("1000025", "The new password and confirmed password not matching");

        /// <summary>
        /// Gets Password check failed.
        /// </summary>
        public static ErrorCode USER_PASSWORD_CHEK_FAILED =>
            new ErrorCode("1000026", "The password is not valid for this user");

        /// <summary>
        /// Gets Current user token update failed.
        /// </summary>
        public static ErrorCode CURRENT_USER_TOKENT_UPDATE_FAILED =>
            new ErrorCode("1000027", "The current user token update failed");

        /// <summary>
        /// Gets User creation failed.
        /// </summary>
        public static ErrorCode CREATE_USER_FAILED => new ErrorCode("1000028", "User creation failed");

        /// <summary>
        /// Gets User id is empty.
        /// </summary>
        public static ErrorCode USER_ID_EMPTY => new ErrorCode("1000029", "User id is empty");

        /// <summary>
        /// Gets Create Failed.
        /// </summary>
        public static ErrorCode CREATE_FAILED => new ErrorCode("1000030", "Create failed");

        /// <summary>
        /// Gets  User is not publisher.
        /// </summary>
        public static ErrorCode USER_IS_NOT_PUBLISHER =>
            new ErrorCode("1000031", "The current user is not a publisher");

        /// <summary>
        /// Gets  Publisher (user) already contains one publisher,.
        /// </summary>
        public static ErrorCode PUBLISHER_COMPANY_INTEGRITY_VIOLATION =>
            new ErrorCode("1000032", "The publisher have already one publisher");

        /// <summary>
        /// Gets  User is not in selected company.
        /// </summary>
        public static ErrorCode USER_NOT_IN_COMPANY => new ErrorCode("1000033", "The user is not in selected company");

        /// <summary>
        /// Gets  Publisher not found.
        /// </summary>
        public static ErrorCode PUBLISHER_NOT_FOUND => new ErrorCode("1000034", "Publisher not found");

        /// <summary>
        /// Gets Site domain already exist.
        /// </summary>
        public static ErrorCode DOMAIN_EXIST => new ErrorCode("1000035", "The domain already exist");

        /// <summary>
        /// Gets Format diffusion not found.
        /// </summary>
        public static ErrorCode FORMAT_DIFFUSION_NOT_FOUND => new ErrorCode("1000036", "The format diffusion not exist");

        /// <summary>
        /// Gets  Unauthorised user.
        /// </summary>
        public static ErrorCode USER_UNAUTHORIZED => new ErrorCode("1000037", "Unauthorized user");

        /// <summary>
        /// Gets  mapper failed.
        /// </summary>
        public static ErrorCode MAPPER_FAILED => new ErrorCode("1000038", "Mapper failed");

        /// <summary>
        /// Gets  User not in role.
        /// </summary>
        public static ErrorCode USER_NOT_IN_ROLE => new ErrorCode("1000039", "User not in role");

        /// <summary>
        /// Gets  Unknowed category.
        /// </summary>
        public static ErrorCode UNKNOW_CATEGORY => new ErrorCode("1000040", "Unknown category");

        /// <summary>
        /// Gets  Id commercial empty.
        /// </summary>
        public static ErrorCode ID_COMMERCIAL_EMPTY => new ErrorCode("1000041", "Id commercial is empty");

        /// <summary>
        /// Gets  Not exist.
        /// </summary>
        public static ErrorCode NOT_EXIST => new ErrorCode("1000042", "Not exist");

        /// <summary>
        /// Gets  Known data access layer exception.
        /// </summary>
        public static ErrorCode DAL_KNOWN_EXCEPTION => new ErrorCode("1000043", "Data access error");
    }
}
