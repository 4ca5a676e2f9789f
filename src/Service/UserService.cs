/*
 * Creates, lists, reads and updates application user accounts through ASP.NET Core Identity, with
 * what each caller may do decided by whether they hold the Admin or RH role. Every public method
 * first resolves the calling principal to a stored user and returns Unauthorized when none is
 * found. Role checks and the ministry comparison decide which accounts an RH user can see, create
 * or edit, while Admin is limited only in handing out the Admin role. Results go back as
 * ServiceResult values carrying an error type rather than as exceptions, and a new account is
 * deleted again when a later creation step fails.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using MyApi.Data;
using MyApi.Dtos;
using MyApi.IService;
using MyApi.Models;
using MyApi.Shared;
using System.Security.Cryptography;

namespace MyApi.Service;

public class UserService : IUserService
{
    private readonly UserManager<ApplicationUser> _userManager;
    private readonly RoleManager<IdentityRole> _roleManager;
    private readonly AppDbContext _context;
    private readonly ILogger<UserService> _logger;
    private readonly IEmailSender _emailSender;

    /// <summary>
    /// These names are compared verbatim with role names from the store and with the requested
    /// role, so they must match the stored role names exactly.
    /// </summary>
    private const string RoleAdmin = "Admin";
    private const string RoleRH = "RH";
    private const string RoleFonctionnaire = "Fonctionnaire";

    public UserService(
        UserManager<ApplicationUser> userManager,
        RoleManager<IdentityRole> roleManager,
        AppDbContext context,
        ILogger<UserService> logger,
        IEmailSender emailSender)
    {
        _userManager = userManager;
        _roleManager = roleManager;
        _context = context;
        _logger = logger;
        _emailSender = emailSender;
    }

    public async Task<ServiceResult<CreatedUserDto>> CreateUserAsync(ClaimsPrincipal currentUser, RegisterModel model)
    {
        // The requested role is checked before the caller is resolved, so a nonexistent role
        // yields Validation even for an unauthenticated caller.
        var roleExists = await _roleManager.RoleExistsAsync(model.Role);
        if (!roleExists)
        {
            return ServiceResult<CreatedUserDto>.Failure(
                ServiceErrorType.Validation,
                $"Le rôle '{model.Role}' n'existe pas.");
        }

        var actor = await _userManager.GetUserAsync(currentUser);
        if (actor == null)
            return ServiceResult<CreatedUserDto>.Failure(ServiceErrorType.Unauthorized);

        var actorRoles = await _userManager.GetRolesAsync(actor);

        // An actor holding both Admin and RH takes this branch, so Admin rules win; Admin may
        // create any existing role except Admin itself.
        if (actorRoles.Contains(RoleAdmin))
        {
            if (model.Role == RoleAdmin)
            {
                return ServiceResult<CreatedUserDto>.Failure(ServiceErrorType.Validation,
                    "Un administrateur ne peut pas créer un autre administrateur.");
            }
        }
        else if (actorRoles.Contains(RoleRH))
        {
            if (model.Role != RoleFonctionnaire)
            {
                return ServiceResult<CreatedUserDto>.Failure(ServiceErrorType.Validation,
                    "Un RH ne peut créer que des fonctionnaires.");
            }
            // The RH user's own ministry overwrites whatever ministry the request carried, and
            // this also mutates the caller's model object.
            model.MinisterId = actor.MinistereId;
        }
        else
        {
            return ServiceResult<CreatedUserDto>.Failure(ServiceErrorType.Forbidden);
        }

        var user = new ApplicationUser
        {
            UserName = model.Username,
            Email = model.Email,
            Prenom = model.Prenom,
            Nom = model.Nom,
            Sexe = model.Sexe,
            NIF = model.NIF,
            NINU = model.NINU ?? string.Empty,
            MinistereId = model.MinisterId,
            SectionId = model.SectionId,
            PhoneNumber = model.PhoneNumber,
            CreationUser = actor.UserName ?? string.Empty,
        };

        // Génération d'un mot de passe temporaire sécurisé
        string tempPassword = GenerateTempPassword();
        // CreateAsync stores the user with a hash of the temporary password; rejection by
        // Identity's user or password validators returns their descriptions as a Validation
        // failure.
        var result = await _userManager.CreateAsync(user, tempPassword);
        if (!result.Succeeded)
        {
            return ServiceResult<CreatedUserDto>.Failure(
                ServiceErrorType.Validation,
                result.Errors.Select(e => e.Description).ToArray());
        }

        var addRoleResult = await _userManager.AddToRoleAsync(user, model.Role);
        if (!addRoleResult.Succeeded)
        {
            // The user row already exists at this point, so it is removed to avoid leaving an
            // account with no role.
            await _userManager.DeleteAsync(user);
            _logger.LogWarning("Échec de l'ajout du rôle {Role} à {Username}, utilisateur supprimé : {Errors}",
                model.Role, user.UserName, string.Join(", ", addRoleResult.Errors.Select(e => e.Description)));
            return ServiceResult<CreatedUserDto>.Failure(ServiceErrorType.Validation,
                "Erreur lors de l'ajout du rôle : " + string.Join(", ", addRoleResult.Errors.Select(e => e.Description)));
        }

        _logger.LogInformation("Utilisateur {Username} créé avec le rôle {Role} par {Actor}.",
            user.UserName, model.Role, actor.UserName);

        // Claim pour forcer le changement de mot de passe
        await _userManager.AddClaimAsync(user, new Claim("must_change_password", "true"));

        // Envoi des identifiants avec le mot de passe temporaire
        try
        {
            var htmlBody =
                $"<p>Bonjour {user.Prenom},</p>" +
                $"<p>Un compte a été créé pour vous sur la plateforme budgétaire.</p>" +
                $"<p>Identifiant : <b>{user.UserName}</b><br/>" +
                $"Mot de passe temporaire : <b>{tempPassword}</b></p>" +
                $"<p>Pour votre sécurité, vous devrez définir un nouveau mot de passe à votre première connexion.</p>";
            // The plain temporary password exists only in this email body, and the success result
            // below does not include it.
            await _emailSender.SendAsync(user.Email, "Vos identifiants de connexion", htmlBody);
            _logger.LogInformation("Identifiants envoyés par email à {Email}.", user.Email);
        }
        catch (Exception ex)
        {
            // Without the email the temporary password is lost, so the account is deleted and the
            // caller is told that it was not created.
            await _userManager.DeleteAsync(user);
            _logger.LogError(ex, "Envoi de l'email à {Username} échoué, utilisateur supprimé.", user.UserName);
            return ServiceResult<CreatedUserDto>.Failure(ServiceErrorType.Internal,
                "L'envoi des identifiants par email a échoué : le compte n'a pas été créé.");
        }

        // The returned DTO carries just the user name and role, never the password.
        return ServiceResult<CreatedUserDto>.Success(new CreatedUserDto
        {
            Username = user.UserName,
            Role = model.Role
        });
    }
    

    /// <summary>
    /// Returns the users the caller may see, each with all their role names, ordered by ministry,
    /// then last name, then first name.
    /// </summary>
    public async Task<ServiceResult<IEnumerable<UserListItemDto>>> GetUsersAsync(ClaimsPrincipal currentUser)
    {
        var actor = await _userManager.GetUserAsync(currentUser);
        if (actor == null)
            return ServiceResult<IEnumerable<UserListItemDto>>.Failure(ServiceErrorType.Unauthorized);

        // Déterminer le périmètre visible selon le rôle de l'acteur
        IEnumerable<ApplicationUser> users;

        // Unlike the other methods, roles here are read from the principal's role claims rather
        // than loaded from the store for the actor.
        if (currentUser.IsInRole(RoleAdmin))
        {
            // Admin voit tout
            users = await _userManager.Users.ToListAsync();
        }
        else if (currentUser.IsInRole(RoleRH))
        {
            // RH voit les RH et les Fonctionnaires de son ministère.
            var rhUsers = await _userManager.GetUsersInRoleAsync(RoleRH);
            // Both lists come back complete from the store; the ministry filter below runs in
            // memory afterwards.
            var funcUsers = await _userManager.GetUsersInRoleAsync(RoleFonctionnaire);

            // Both role lists are loaded in full, and the ministry filter runs in memory. A user
            // holding both roles is kept once.
            users = rhUsers.Concat(funcUsers)
                .DistinctBy(u => u.Id)
                .Where(u => u.MinistereId == actor.MinistereId);
        }
        else
        {
            return ServiceResult<IEnumerable<UserListItemDto>>.Failure(ServiceErrorType.Forbidden);
        }

        // Ordre stable : ministère, puis nom, puis prénom.
        var ordered = users
            .OrderBy(u => u.MinistereId)
            .ThenBy(u => u.Nom)
            .ThenBy(u => u.Prenom)
            .ToList();

        // Un utilisateur peut avoir plusieurs rôles : on charge en bloc
        // la jonction utilisateur/rôle — une requête au lieu d'une par
        // utilisateur.
        var userRoles = await _context.UserRoles
            .Join(
                _context.Roles,
                ur => ur.RoleId,
                r => r.Id,
                (ur, r) => new { ur.UserId, r.Name })
            .ToListAsync();

        // The user-role join was loaded for every user, not just those listed, and each user's
        // roles are picked out by scanning that list; a user with no role gets an empty list.
        var items = ordered.Select(u => new UserListItemDto
        {
            Id = u.Id,
            Nom = u.Nom,
            Prenom = u.Prenom,
            Sexe = u.Sexe,
            Email = u.Email,
            UserName = u.UserName,
            MinistereId = u.MinistereId,
            SectionId = u.SectionId,
            PhoneNumber = u.PhoneNumber,
            Nif = u.NIF,
            Ninu = u.NINU,
            CreationUser = u.CreationUser,
            CreationDate = u.CreationDate,
            UpdateUser = u.UpdateUser,
            UpdateDate = u.UpdateDate,
            Roles = userRoles
                .Where(ur => ur.UserId == u.Id)
                .Select(ur => ur.Name!)
                .ToList()
        });

        // Select is deferred, so the DTOs are built when the caller enumerates the result, from
        // the already loaded lists.
        return ServiceResult<IEnumerable<UserListItemDto>>.Success(items);
    }

    /// <summary>
    /// Returns the caller's own profile and role names; no role is required, only a resolvable
    /// user.
    /// </summary>
    public async Task<ServiceResult<UserInfoDto>> GetLoggedInUserInfoAsync(ClaimsPrincipal currentUser)
    {
        var actor = await _userManager.GetUserAsync(currentUser);
        if (actor == null)
            return ServiceResult<UserInfoDto>.Failure(ServiceErrorType.Unauthorized);
        var actorRoles = await _userManager.GetRolesAsync(actor);
        var userInfo = new UserInfoDto
        {
            Nom = actor.Nom,
            Prenom = actor.Prenom,
            Sexe = actor.Sexe,
            Email = actor.Email,
            PhoneNumber = actor.PhoneNumber,
            MinistereId = actor.MinistereId,
            SectionId = actor.SectionId,
            Roles = actorRoles.ToList()
        };

        return ServiceResult<UserInfoDto>.Success(userInfo);

    }

    /// <summary>
    /// Applies a partial update to another user and optionally replaces all their roles with one,
    /// inside a single database transaction.
    /// </summary>
    public async Task<ServiceResult<UserListItemDto>> UpdateUserAsync(
        ClaimsPrincipal currentUser, string userId, UpdateUserModel model)
    {
        // A blank id is rejected before any store lookup.
        if (string.IsNullOrWhiteSpace(userId))
        {
            return ServiceResult<UserListItemDto>.Failure(
                ServiceErrorType.Validation, "L'identifiant de l'utilisateur est requis.");
        }

        var actor = await _userManager.GetUserAsync(currentUser);
        if (actor == null)
            return ServiceResult<UserListItemDto>.Failure(ServiceErrorType.Unauthorized);

        var target = await _userManager.FindByIdAsync(userId);
        if (target == null)
        {
            return ServiceResult<UserListItemDto>.Failure(
                ServiceErrorType.NotFound, "Utilisateur introuvable.");
        }

        var actorRoles = await _userManager.GetRolesAsync(actor);
        var targetRoles = await _userManager.GetRolesAsync(target);
        // As in creation, an actor with both Admin and RH is treated as Admin throughout.
        var isAdmin = actorRoles.Contains(RoleAdmin);
        var isRh = actorRoles.Contains(RoleRH);

        if (!isAdmin && !isRh)
            return ServiceResult<UserListItemDto>.Failure(ServiceErrorType.Forbidden);

        // Un RH ne peut agir que sur un Fonctionnaire de son ministère.
        if (isRh && !isAdmin)
        {
            // The target must hold the Fonctionnaire role and share the actor's ministry;
            // otherwise Forbidden.
            if (!targetRoles.Contains(RoleFonctionnaire) || target.MinistereId != actor.MinistereId)
            {
                return ServiceResult<UserListItemDto>.Failure(ServiceErrorType.Forbidden);
            }
        }

        // Changement de rôle : rôle vide ou identique = aucun changement.
        var roleChangeRequested = !string.IsNullOrWhiteSpace(model.Role)
                                  && !targetRoles.Contains(model.Role);

        // The role rules below run only for an actual change. For a target with roles
        // [Fonctionnaire], Role "Fonctionnaire" skips them, while "RH" triggers them; a blank Role
        // also skips them.
        if (roleChangeRequested)
        {
            // The null-forgiving operator is backed by the blank check that set
            // roleChangeRequested.
            if (!await _roleManager.RoleExistsAsync(model.Role!))
            {
                return ServiceResult<UserListItemDto>.Failure(
                    ServiceErrorType.Validation,
                    $"Le rôle '{model.Role}' n'existe pas.");
            }
            // Admin may assign any existing role except Admin.
            if (isAdmin && model.Role == RoleAdmin)
            {
                return ServiceResult<UserListItemDto>.Failure(
                    ServiceErrorType.Validation,
                    "Un administrateur ne peut pas attribuer le rôle Admin.");
            }
            if (isRh && !isAdmin && model.Role != RoleFonctionnaire)
            {
                return ServiceResult<UserListItemDto>.Failure(
                    ServiceErrorType.Validation,
                    "Un RH ne peut attribuer que le rôle Fonctionnaire.");
            }
        }

        // ── Application des champs (seuls les champs non nuls sont traités) ──
        if (model.Prenom != null) target.Prenom = model.Prenom;
        // Null leaves a field untouched, while an empty string is stored as given.
        if (model.Nom != null) target.Nom = model.Nom;
        if (model.Sexe != null) target.Sexe = model.Sexe;
        if (model.PhoneNumber != null) target.PhoneNumber = model.PhoneNumber;
        if (model.NINU != null) target.NINU = model.NINU;
        if (model.NIF != null) target.NIF = model.NIF;

        if (model.Email != null)
        {
            target.Email = model.Email;
            // The normalized form is kept alongside the raw email because Identity looks users up
            // by email through it.
            target.NormalizedEmail = _userManager.NormalizeEmail(model.Email);
        }

        // Only an Admin can move a user to another ministry or section; for RH these two fields of
        // the request are ignored.
        if (isAdmin)
        {
            if (model.MinisterId != null) target.MinistereId = model.MinisterId;
            if (model.SectionId != null) target.SectionId = model.SectionId;
        }

        // The audit stamp is set on the entity before UpdateAsync so that it is saved in the same
        // write.
        target.UpdateDate = DateTime.UtcNow;
        target.UpdateUser = actor.UserName;

        // Données + rôle en transaction : un échec à mi-chemin ne doit
        // jamais laisser un utilisateur avec son nouveau rôle et l'ancien
        // profil (ou l'inverse)
        var transaction = await _context.Database.BeginTransactionAsync();
        // Each early return inside this block skips CommitAsync, and disposing an uncommitted EF
        // Core transaction rolls it back, so a failed role step also undoes the profile write.
        try
        {
            var updateResult = await _userManager.UpdateAsync(target);
            if (!updateResult.Succeeded)
            {
                return ServiceResult<UserListItemDto>.Failure(
                    ServiceErrorType.Validation,
                    updateResult.Errors.Select(e => e.Description).ToArray());
            }

            if (roleChangeRequested)
            {
                // Every current role is removed, so after a change the target holds exactly the
                // one requested role.
                var removeResult = await _userManager.RemoveFromRolesAsync(target, targetRoles);
                if (!removeResult.Succeeded)
                {
                    return ServiceResult<UserListItemDto>.Failure(
                        ServiceErrorType.Validation,
                        removeResult.Errors.Select(e => e.Description).ToArray());
                }

                var addResult = await _userManager.AddToRoleAsync(target, model.Role!);
                if (!addResult.Succeeded)
                {
                    return ServiceResult<UserListItemDto>.Failure(
                        ServiceErrorType.Validation,
                        addResult.Errors.Select(e => e.Description).ToArray());
                }

                // Roles are reloaded so the returned DTO reflects what the store now holds.
                targetRoles = await _userManager.GetRolesAsync(target);
            }

            await transaction.CommitAsync();

            _logger.LogInformation("Utilisateur {Username} modifié par {Actor}.",
                target.UserName, actor.UserName);

            var dto = new UserListItemDto
            {
                Id = target.Id,
                Nom = target.Nom,
                Prenom = target.Prenom,
                Sexe = target.Sexe,
                Email = target.Email,
                UserName = target.UserName,
                MinistereId = target.MinistereId,
                SectionId = target.SectionId,
                PhoneNumber = target.PhoneNumber,
                Nif = target.NIF,
                Ninu = target.NINU,
                CreationUser = target.CreationUser,
                CreationDate = target.CreationDate,
                UpdateUser = target.UpdateUser,
                UpdateDate = target.UpdateDate,
                Roles = targetRoles.ToList()
            };

            return ServiceResult<UserListItemDto>.Success(dto);
        }
        finally
        {
            if (transaction != null)
                await transaction.DisposeAsync();
        }
    }

    // Génération d'un mot de passe temporaire sécurisé
    private static string GenerateTempPassword()
    {
        const string upper = "ABCDEFGHJKLMNPQRSTUVWXYZ";  // excluant I, O (confusion)
        // 24 letters, because l and o are left out.
        const string lower = "abcdefghijkmnpqrstuvwxyz";   // excluant l, o (confusion)
        const string digits = "23456789";               // excluant 0, 1
        const string special = "!@#$%*?";
        // The combined pool holds 24 + 24 + 8 + 7 = 63 characters.
        const string all = upper + lower + digits + special;

        // The generator is disposed when the method returns, after both the picks and the shuffle
        // have used it.
        using var rng = RandomNumberGenerator.Create();

        // Maps one random byte onto the set by remainder; a byte of 200 in the 24-letter upper set
        // gives 200 % 24 = 8, the letter 'J'.
        char Pick(string set)
        {
            var b = new byte[1];
            rng.GetBytes(b);
            return set[b[0] % set.Length];
        }

        // One character from each class guarantees that all four classes appear, and eight more
        // from the full pool bring the length to 12.
        var chars = new List<char> { Pick(upper), Pick(lower), Pick(digits), Pick(special) };
        for (int i = 0; i < 8; i++) chars.Add(Pick(all));

        // Mélange Fisher-Yates avec RNG cryptographique
        for (int i = chars.Count - 1; i > 0; i--)
        {
            // Without this shuffle, the four guaranteed characters would always sit in the first
            // four positions in a fixed class order.
            var b = new byte[1];
            rng.GetBytes(b);
            // With 12 characters the first pass has i = 11, so a byte of 30 gives j = 30 % 12 = 6
            // and positions 11 and 6 swap.
            int j = b[0] % (i + 1);
            (chars[i], chars[j]) = (chars[j], chars[i]);
        }

        // The result is always 12 characters long.
        return new string(chars.ToArray());
    }
}
