/*
 * Looks up roles through the role repository and converts the returned entities to RoleDTO objects
 * with AutoMapper; UserHaveRole reuses the per-user lookup to answer a yes-or-no membership
 * question instead of mapping anything.
 */
using Biding.Database.DTO;
using Biding.Database.Models;
using Biding.Database.Repository;
using AutoMapper;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System;

namespace Biding.Database.Service
{
    public class RoleService : IRoleService
    {
        private readonly IRoleRepository RoleRepository;
        private IMapper Mapper;

        public RoleService(IRoleRepository roleRepository, IMapper mapper)
        {
            this.Mapper = mapper;
            this.RoleRepository = roleRepository;
        }

        public async Task<List<RoleDTO>> GetByUserId(string idUser)
        {
            var roles = await this.RoleRepository.GetByUserId(idUser);

            return this.Mapper.Map<List<RoleDTO>>(roles);
        }

        public async Task<List<RoleDTO>> GetAll()
        {
            var roles = await this.RoleRepository.GetAll();

            return this.Mapper.Map<List<RoleDTO>>(roles);
        }

        public async Task<RoleDTO> GetById(string idRole)
        {
            var role = await this.RoleRepository.GetById(idRole);

            return this.Mapper.Map<RoleDTO>(role);
        }

        public async Task<bool> UserHaveRole(string idUser, string idRole)
        {
            // Loads every role of the user and searches them in memory; a null or empty result
            // gives false, so an unknown user simply counts as having no roles.
            var roles = await this.RoleRepository.GetByUserId(idUser);

            if (roles != null && roles.Any())
            {
                // Matches by Id with C# string equality, which is ordinal and case-sensitive: for
                // roles "A" and "B", idRole "B" returns true and "b" returns false.
                var roleFilter = roles.Where(r => r.Id == idRole);
                if (roleFilter != null && roleFilter.Any())
                {
                    return true;
                }
            }

            return false;
        }
    }
}
