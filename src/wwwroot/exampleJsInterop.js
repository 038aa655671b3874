// Asks the browser's prompt with the message and returns what was typed.
export function showPrompt(message) {
    return prompt(message, 'Type anything here');
}
