namespace Biding.Database.DTO
{
    /// <summary>
    /// Mail and password of a user to register.
    /// </summary>
    public class RegisterUserDTO
    {
        public string Email { get; set; }
        public string Password { get; set; }
    }
}
