/*
 * Carries the outcome of an authentication attempt: whether it succeeded, an error message, and
 * whether two-factor verification is required.
 */
using DeepSoilProject.ViewModels;
using Grpc.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoilProject.Scripting;

internal readonly record struct RSLogAuthenticateComputation(
    bool Success,
    string ErrorMessage,
    bool TwoFactorRequired);
