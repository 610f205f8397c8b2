/*
 * Validates that a value matches the IdGarraVo of a stored site category. The repository is taken
 * from the validation context's services, and its async GetAll is awaited synchronously through
 * Result.
 */
using Biding.Database.Models.Constants;
using Biding.Database.Repository;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Biding.Database.Attribute
{
    /// <summary>
    /// Validates that a value matches the IdGarraVo of an existing site category, using the
    /// repository from the validation context's services.
    /// </summary>
    internal class GarraVoSiteCategoryValidationAttributes : ValidationAttribute
    {
        public GarraVoSiteCategoryValidationAttributes() : base()
        {
            ErrorMessage = "L'id catégorie The Brivavex spécifié n'existe pas";
        }

        protected override ValidationResult IsValid(object? value, ValidationContext validationContext)
        {
            ISiteCategoryRepository garraVoSiteCategoryRepository = (ISiteCategoryRepository)validationContext.GetService(typeof(ISiteCategoryRepository));
            if (validationContext != null)
            {
                // A null value, or one whose ToString is empty, skips the lookup and falls through
                // to the failure result.
                if (value != null && !string.IsNullOrEmpty(value.ToString()))
                {
                    var categories = garraVoSiteCategoryRepository.GetAll().Result;
                    // The value is compared through ToString, so an int 12 matches a category
                    // whose IdGarraVo is the string "12".
                    if (categories != null && categories.Where(sc => sc.IdGarraVo == value.ToString()).Any())
                    {
                        return ValidationResult.Success;
                    }
                }
                
                // The failure message loads all categories a second time and joins their ToString
                // text, not their IdGarraVo values.
                return new ValidationResult($"{value} is an invalid value. It must be one of {String.Join(", ", garraVoSiteCategoryRepository.GetAll().Result)}");
            }

            throw new System.InvalidOperationException("Validation context error in GarraVoSiteCategoryValidationAttributes");
        }

    }
}
