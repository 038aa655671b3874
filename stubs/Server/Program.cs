// Stand-in for the identity and application services: a minimal API over data.json, with JWTs
// that it signs itself. Start it with --urls http://127.0.0.1:5080.
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text.Json;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.IdentityModel.Tokens;

var builder = WebApplication.CreateBuilder(args);
var data = JsonSerializer.Deserialize<Data>(File.ReadAllText(Path.Combine(builder.Environment.ContentRootPath, "data.json")), JsonSerializerOptions.Web)!;
var key = new SymmetricSecurityKey(RandomNumberGenerator.GetBytes(32));

builder.Services.AddCors();
builder.Services.AddAuthorization();
builder.Services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme).AddJwtBearer(options =>
{
    options.MapInboundClaims = false;
    options.TokenValidationParameters = new() { ValidateIssuer = false, ValidateAudience = false, IssuerSigningKey = key };
});

var app = builder.Build();
app.UseCors(policy => policy.AllowAnyOrigin().AllowAnyHeader().AllowAnyMethod());
app.UseAuthentication();
app.UseAuthorization();

app.MapPost("/api/identity/login", (Login login) =>
{
    var user = data.Users.FirstOrDefault(u => u.UserName == login.UserName && u.Password == login.Password);
    if (user == null)
    {
        return Results.Unauthorized();
    }
    var claims = new List<Claim> { new("sub", user.UserName) };
    if (user.IsAdmin)
    {
        claims.Add(new("role", "Admin"));
    }
    var token = new JwtSecurityToken(claims: claims, expires: DateTime.UtcNow.AddHours(8),
        signingCredentials: new SigningCredentials(key, SecurityAlgorithms.HmacSha256));
    return Results.Ok(new { token = new JwtSecurityTokenHandler().WriteToken(token) });
});

var api = app.MapGroup("/api").RequireAuthorization();

api.MapGet("/identity/profile", (ClaimsPrincipal principal) =>
{
    var user = data.Users.First(u => u.UserName == principal.FindFirstValue("sub"));
    return new { user.UserName, user.FirstName, user.LastName, user.ApplicationId, user.DomainIds };
});

// All applications with all their domains, or only the given application with only the given domains.
api.MapGet("/applications/view", (Guid? applicationId, string? domainIds) =>
{
    var ids = (domainIds ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(Guid.Parse).ToList();
    var applications = data.Applications
        .Where(a => applicationId == null || a.ApplicationId == applicationId)
        .Select(a => a with { Domains = a.Domains.Where(d => applicationId == null || ids.Contains(d.DomainId)).ToList() });
    return new { result = applications };
});

api.MapGet("/modules/groups/{groupId}/commands", (Guid groupId) => data.ModuleCommands.GetValueOrDefault(groupId, []));

app.Run();

record Data(List<User> Users, List<Application> Applications, Dictionary<Guid, List<Command>> ModuleCommands);
record User(string UserName, string Password, string FirstName, string LastName, bool IsAdmin, Guid? ApplicationId, string DomainIds);
record Application(Guid ApplicationId, string Title, List<Domain> Domains);
record Domain(Guid DomainId, string Title);
record Command(string Caption, string URL, Guid ID);
record Login(string UserName, string Password);
